// Stand-in for UnityEngine.UI: Graphic, Text, Image, Selectable, Button, ScrollRect and
// LayoutRebuilder. Nothing is drawn; each component keeps what the game sets.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    [Serializable]
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    // The scroll position from the content's place in the view: 0 is left/bottom, 1 right/top.
    // The content is taken to hang from the view's top-left corner (its anchoredPosition is how
    // far it has scrolled).
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;

        RectTransform View { get { return viewport != null ? viewport : (RectTransform)transform; } }

        float Range(int axis) { return (axis == 0 ? content.sizeDelta.x - View.sizeDelta.x : content.sizeDelta.y - View.sizeDelta.y); }

        public float horizontalNormalizedPosition
        {
            get { float r = Range(0); return r <= 0f ? 0f : -content.anchoredPosition.x / r; }
            set { float r = Range(0); content.anchoredPosition = new Vector2(r <= 0f ? 0f : -value * r, content.anchoredPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { float r = Range(1); return r <= 0f ? 1f : 1f - content.anchoredPosition.y / r; }
            set { float r = Range(1); content.anchoredPosition = new Vector2(content.anchoredPosition.x, r <= 0f ? 0f : (1f - value) * r); }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
    }

    // A component that sets the layout of its RectTransform (Unity's layout groups and fitters).
    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public static class LayoutRebuilder
    {
        // Runs the layout controllers of the hierarchy, children first, horizontal then vertical.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            foreach (Transform child in layoutRoot) if (child is RectTransform rect) ForceRebuildLayoutImmediate(rect);
            foreach (ILayoutController c in layoutRoot.GetComponents<ILayoutController>()) c.SetLayoutHorizontal();
            foreach (ILayoutController c in layoutRoot.GetComponents<ILayoutController>()) c.SetLayoutVertical();
        }
    }
}
