using System.Collections.Generic;
using UnityEngine;

namespace RaceCentral.UI
{
    /// <summary>
    /// A scrolling list of rows. The rows are children of this object, whose RectTransform serves
    /// as the ScrollRect's content.
    /// </summary>
    public class List : MonoBehaviour
    {
        public List<ListItem> Items = new List<ListItem>();

        /// <summary>
        /// Parents the freshly instantiated row under the list and appends it.
        /// </summary>
        public void AddItem(ListItem item)
        {
            item.transform.SetParent(transform);
            Items.Add(item);
        }

        /// <summary>
        /// The rows are destroyed at the end of the frame; Items is empty at once.
        /// </summary>
        public void ClearAndDestroyListItems()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Destroy(Items[i].gameObject);
            }
            Items.Clear();
        }
    }
}
