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
    }

    [Serializable]
    public struct SpriteState
    {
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

    // The scroll position from the content's place in the view (the ScrollRect's own
    // RectTransform): 0 is left/bottom, 1 right/top. The content is taken to hang from the view's
    // top-left corner (its anchoredPosition is how far it has scrolled).
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;

        // How far the content can scroll: its size less the view's.
        Vector2 Range { get { return content.sizeDelta - ((RectTransform)transform).sizeDelta; } }

        public Vector2 normalizedPosition
        {
            get
            {
                Vector2 r = Range, at = content.anchoredPosition;
                return new Vector2(r.x <= 0f ? 0f : -at.x / r.x, r.y <= 0f ? 1f : 1f - at.y / r.y);
            }
            set
            {
                Vector2 r = Range;
                content.anchoredPosition = new Vector2(r.x <= 0f ? 0f : -value.x * r.x, r.y <= 0f ? 0f : (1f - value.y) * r.y);
            }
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
            foreach (Transform child in layoutRoot) if (child is RectTransform rect) ForceRebuildLayoutImmediate(rect);
            foreach (ILayoutController c in layoutRoot.GetComponents<ILayoutController>()) c.SetLayoutHorizontal();
            foreach (ILayoutController c in layoutRoot.GetComponents<ILayoutController>()) c.SetLayoutVertical();
        }
    }
}
