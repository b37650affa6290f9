/*
 * Drives the career menu's tour, cup and event buttons. A button's enabled state depends on track
 * availability and on the player level compared with the config unlock levels. Lock masks show
 * while the level is too low, reward indicators follow the mailbox contents, and the two countdown
 * texts are rewritten every frame. OnEnable subscribes to mailbox updates and level-ups, then sets
 * the buttons and checks gifts at once so the tab is right before any event fires. OnDisable
 * removes both subscriptions. Level-ups reach SetButtons through Refresh, and mailbox updates
 * reach CheckGifts through the handler.
 */
using RaceCentral.Azure.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    /// COntols all buttons and text in the CareerTab in MainMenu. 
    /// </summary>
    public class CareerTab : BaseTab
    {
        public GameObject TourButton;
        public GameObject CupButton;
        public GameObject EventButton;
        public GameObject CupLockMask;
        public GameObject EventLockMask;
       public Text DailyTimeLeftText;
       public Text EventTimeLeftText;
        public Sprite SingleRaceOnlineSprite;
        public Sprite SingleRaceOfflineSprite;
        public Sprite DailyOnlineSprite;
        public Sprite DailyOfflineSprite;


        /// <summary>
        /// True once the current level reaches or passes the config value; with an unlock level of
        /// 5, level 5 already counts as unlocked.
        /// </summary>
        private bool IsCupUnlocked
        {
            get
            {
                return PlayerProgression.CurrentUserLevel >= RaceCentralClient.Config.CupUnlockLevel;
            }
        }

        private bool IsEventUnlocked
        {
            get
            {
                return PlayerProgression.CurrentUserLevel >= RaceCentralClient.Config.EventUnlockLevel;
            }
        }

		/// <summary>
		/// Runs every frame, so both countdown texts are refetched from their managers each frame
		/// rather than on a timer.
		/// </summary>
		void Update(){
			DailyTimeLeftText.text = CupManager.instance.GetRemainingCupTime();
			EventTimeLeftText.text = EventManager.Instance.GetRemainingEventTime();
        }

		private void OnEnable()
		{
			GameManager.OnMailboxUpdated += OnMailboxUpdatedEventHandler;
            PlayerProgression.LevelUpEvent += Refresh;
            SetButtons();
            CheckGifts(GameManager.instance.Mailbox);
			// Called after the buttons and gifts are set, so any queued level-up dialog appears
			// over an up-to-date tab.
			UIDialogManager.instance.CheckLevelUpQueue ();
		}

		private void OnDisable()
		{
			GameManager.OnMailboxUpdated -= OnMailboxUpdatedEventHandler;
            PlayerProgression.LevelUpEvent -= Refresh;
		}

        /// <summary>
        /// Ignores the rewards and the transaction; the signature only matches LevelUpEvent so a
        /// level-up re-runs SetButtons.
        /// </summary>
        private void Refresh(List<LevelReward> rewards, StatsTransaction transaction)
        {
            SetButtons();
        }

		private void OnMailboxUpdatedEventHandler(Mailbox result)
		{
			CheckGifts(result);
		}

		/// <summary>
		/// The indicator is on exactly when the matching result list is non-empty. Each button must
		/// have a child named "RewardIndicatorEffect", which is looked up by name on every call.
		/// </summary>
		private void CheckGifts(Mailbox mailbox)
		{
			if (mailbox.CupResults.Count > 0) {
				CupButton.transform.FindChild ("RewardIndicatorEffect").gameObject.SetActive (true);
			} else {
				CupButton.transform.FindChild ("RewardIndicatorEffect").gameObject.SetActive (false);
			}

			if (mailbox.EventResults.Count > 0) {
				EventButton.transform.FindChild ("RewardIndicatorEffect").gameObject.SetActive (true);
			} else {
				EventButton.transform.FindChild ("RewardIndicatorEffect").gameObject.SetActive (false);
			}
		}
        public void SetButtons()
        {
            //find translation component and update level limit
            CupLockMask.GetComponentInChildren<TranslatableItem>(true).SetParameter(RaceCentralClient.Config.CupUnlockLevel);
            EventLockMask.GetComponentInChildren<TranslatableItem>(true).SetParameter(RaceCentralClient.Config.EventUnlockLevel);

            if (OnlineTrackHandler.instance.isFoundOnlineTracks())
            {
                TourButton.GetComponent<Button>().interactable = true;
            }
            else
            {
                TourButton.GetComponent<Button>().interactable = false;
            }

            // The cup button needs both cup tracks and the unlock level, but the mask follows the
            // level alone: with no cup tracks and enough level, the button is disabled and no mask
            // is shown.
            if (CupManager.instance.isCupTracks())
            {
                CupButton.GetComponent<Button>().interactable = IsCupUnlocked;

                if (CupLockMask != null)
                {
                    CupLockMask.SetActive(!IsCupUnlocked);
                }
            }
            else
            {
                CupButton.GetComponent<Button>().interactable = false;

                if (CupLockMask != null)
                {
                    CupLockMask.SetActive(!IsCupUnlocked);
                }
            }

            // In all three branches the event button and mask follow only IsEventUnlocked,
            // whatever IsEvent or the time left.
            if (EventManager.Instance.IsEvent)
			{
				if (EventManager.ActiveEvent.TimeLeft.TotalSeconds > 0)
				{
					EventButton.GetComponent<Button>().interactable = IsEventUnlocked;

					if (EventLockMask != null)
					{
						EventLockMask.SetActive(!IsEventUnlocked);
					}
				}
				else
				{
					EventButton.GetComponent<Button>().interactable = IsEventUnlocked;

					if (EventLockMask != null)
					{
						EventLockMask.SetActive(!IsEventUnlocked);
					}
				}
			}
			else
			{
				EventButton.GetComponent<Button>().interactable = IsEventUnlocked;

				if (EventLockMask != null)
				{
					EventLockMask.SetActive(!IsEventUnlocked);
				}
			}
		}
        /// <summary>
        /// Changes only the tour and cup buttons; the next SetButtons call overwrites these values
        /// with the computed ones.
        /// </summary>
        public void SetButtonInterattacble(bool paramValue)
        {
            TourButton.GetComponent<Button>().interactable = paramValue;
            CupButton.GetComponent<Button>().interactable = paramValue;

        }
    }
}
