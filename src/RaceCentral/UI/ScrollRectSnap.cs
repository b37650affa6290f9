using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// A horizontal scroller of map previews. Content is the panel that holds the previews; a
    /// preview shrinks from full size at the centre to MinScale at ScaleDistance from it.
    /// </summary>
    public class ScrollRectSnap : MonoBehaviour
    {
        public RectTransform Content;
        public float MinScale = 0.7f;
        public float ScaleDistance = 500f;

        private RectTransform[] items = new RectTransform[0];

        public void SetObjectsTransforms(RectTransform[] paramItems)
        {
            items = paramItems;
        }

        /// <summary>
        /// Scrolls the content to x and rescales the registered previews for their new distance
        /// from the centre.
        /// </summary>
        public void SetBarXposition(float x)
        {
            Content.anchoredPosition = new Vector2(x, Content.anchoredPosition.y);
            for (int i = 0; i < items.Length; i++)
            {
                SetObjectScaleWithDistance(items[i], items[i].anchoredPosition.x + x);
            }
        }

        /// <summary>
        /// x is the item's distance from the centre; at half of ScaleDistance the scale is halfway
        /// between 1 and MinScale.
        /// </summary>
        public void SetObjectScaleWithDistance(Transform item, float x)
        {
            float scale = Mathf.Lerp(1f, MinScale, Mathf.Abs(x) / ScaleDistance);
            item.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
