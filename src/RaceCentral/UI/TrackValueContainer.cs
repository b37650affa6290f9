using System.Collections.Generic;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// Shows a track's value as a bar over its background and the reward cards the value earns.
    /// </summary>
    public class TrackValueContainer : MonoBehaviour
    {
        public Image BgBarImage;
        public Image ValueBar;
        public Text ValueText;
        /// <summary>
        /// One text per card slot; slots beyond the cards are hidden.
        /// </summary>
        public Text[] CardTexts;
        public int MaxTrackValue = 100;

        public void SetTrackValueBar(int trackValue, List<CardData> cards)
        {
            Rect bgRect = BgBarImage.rectTransform.rect;
            ValueBar.rectTransform.sizeDelta = new Vector2(Mathf.Lerp(0, bgRect.width, (float)trackValue / MaxTrackValue), bgRect.height);
            ValueText.text = trackValue.ToString();

            for (int i = 0; i < CardTexts.Length; i++)
            {
                CardTexts[i].gameObject.SetActive(i < cards.Count);
                if (i < cards.Count)
                {
                    CardTexts[i].text = "+" + cards[i].Amount;
                }
            }
        }
    }
}
