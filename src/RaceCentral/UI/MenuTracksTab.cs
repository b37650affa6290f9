/*
 * Gates the track-editor tab on player level. A lock mask, whose text receives the unlock level in
 * Awake, is shown while the level is below TrackEditorUnlockLevel and hidden at or above it.
 * OnEnable, Initialize and the level-up Refresh each re-check this. Initialize stores the user id
 * and fills the slot container only when the editor is unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using RaceCentral.Azure.Models;

namespace RaceCentral.UI
{
    /// <summary>
    /// Handles My Tracks Tab in menu
    /// </summary>
    public class MenuTracksTab : BaseTab
    {
        public SlotContainer SlotContainer;
        public GameObject LockMask;

        /// <summary>
        /// Stays null until Initialize runs while the editor is unlocked.
        /// </summary>
        public string CurrentUserId { get; private set; }

        private const int TRUE = 1;
        private const int FALSE = 0;

        private bool IsTrackEditorUnlocked
        {
            get { return PlayerProgression.CurrentUserLevel >= RaceCentralClient.Config.TrackEditorUnlockLevel; }
        }

        void Awake()
        {
            LockMask.GetComponentInChildren<TranslatableItem>().SetParameter(RaceCentralClient.Config.TrackEditorUnlockLevel);
        }

        private void OnEnable()
        {
            // Paired with the removal in OnDisable, so a hidden tab receives no level-up
            // callbacks.
            PlayerProgression.LevelUpEvent += Refresh;

            if (IsTrackEditorUnlocked)
            {
                if (LockMask != null)
                {
                    LockMask.SetActive(false);
                }
            }
            else if (LockMask != null)
            {
                LockMask.SetActive(true);
            }
        }

        private void OnDisable()
        {
            PlayerProgression.LevelUpEvent -= Refresh;
        }

        /// <summary>
        /// When locked, the user id is dropped, and a later level-up only hides the mask through
        /// Refresh, so the slots stay empty until Initialize is called again.
        /// </summary>
        public void Initialize(string userId)
        {
            if (IsTrackEditorUnlocked)
            {
                CurrentUserId = userId;
                SlotContainer.Initialize(userId);

                if (LockMask != null)
                {
                    LockMask.SetActive(false);
                }
            }
            else if (LockMask != null)
            {
                LockMask.SetActive(true);
            }
        }

        private void Refresh(List<LevelReward> rewards, StatsTransaction transaction)
        {
            if (IsTrackEditorUnlocked)
            {
                if (LockMask != null)
                {
                    LockMask.SetActive(false);
                }
            }
            else if (LockMask != null)
            {
                LockMask.SetActive(true);
            }
        }
    }
}
