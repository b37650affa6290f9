/*
 * Fills a popup's header, body text and icon, and sets its height from a size choice. For the
 * CupPreview and CupResult types, SetInformation leaves the header and body alone, but it still
 * sets the icon and copies any stored button sprite states onto the Yes and No buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class Popup : MonoBehaviour
    {
        public Enums.Popup Type;

        public Image ActiveIcon;
        public Text TextField;
        public Text HeaderText;
        public GameObject NoButton;
        public GameObject YesButton;

        /// <summary>
        /// When set, these supply the sprite states that SetInformation copies onto the Buttons on
        /// YesButton and NoButton.
        /// </summary>
        Button originalOkButton;
        Button originalCancelButton;


        public void SetInformation(string paramHeaderText, string text, Sprite iconSprite)
        {
            switch(Type)
            {
                case Enums.Popup.CupPreview:
                    break;
                case Enums.Popup.CupResult:
                    break;
                default:
                    // HeaderText gets a null check, but TextField does not, so TextField must be
                    // assigned whenever text is passed.
                    if (paramHeaderText != null && HeaderText != null)
                    {
                        HeaderText.text = paramHeaderText;
                    }

                    if(text != null)
                    {
                        TextField.text = text;
                    }


                    break;
            }
            
            if (iconSprite != null && ActiveIcon != null)
            {
                ActiveIcon.sprite = iconSprite;
            }
            if (originalOkButton != null)
            {
                Button okBtn = YesButton.GetComponent<Button>();
                okBtn.spriteState = originalOkButton.spriteState;
            }
            if (originalCancelButton != null)
            {
                Button cancelBtn = NoButton.GetComponent<Button>();
                cancelBtn.spriteState = originalCancelButton.spriteState;
            }
        }

        public void SetPopUpSize(Enums.Size paramSize)
        {
            RectTransform rect = GetComponent<RectTransform>();
            // Only the height changes and the width is kept; any other size value leaves the rect
            // as it is.
            if (paramSize == Enums.Size.Large)
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, 200);
            }
            else if (paramSize == Enums.Size.Medium)
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, 120);
            }
            else if (paramSize == Enums.Size.Small)
            {
                rect.sizeDelta = new Vector2(rect.sizeDelta.x, 80);
            }
        }
        
    }
}
