using UnityEngine;
using RaceCentral.Azure.Models;

namespace RaceCentral.UI
{
    /// <summary>
    /// Handles My Tracks Tab in menu
    /// </summary>
    public class MyTracksTab : BaseTab
    {
        public SlotContainer SlotContainer;

        /// <summary>
        /// No level check is made here, unlike MenuTracksTab.
        /// </summary>
        public void Initialize(string userId)
        {
            SlotContainer.Initialize(userId);
        }
    }
}
