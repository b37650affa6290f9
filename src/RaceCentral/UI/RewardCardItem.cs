/*
 * Shows a reward card, then after a given delay activates its back-side object and plays the
 * level-up card sound through the shared sound manager.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class RewardCardItem : ListItem {
        public GameObject CardBackSide;
        public Text RewardDescriptionText;
        public Text ValueField;
        public Image PreviewSprite;

        public Sprite FrontSideSprite;

        public void FlipCard(float delay) {
            gameObject.SetActive(true);
            // Invoke finds Open by its name string, so renaming Open would stop it from running.
            Invoke("Open", delay);
        }

        private void ChangeCardSprite() { }

        private void Open() {
            CardBackSide.SetActive(true);
            SoundManager.instance.PlayLevelUpCard();
        }
    }
}
