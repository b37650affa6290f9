/*
 * Shows tour progress as a trophy marker for each track the player has placed on, a bar filled by
 * tier points, and a percentage that counts up to match. Each enable calls SetTourProgress. It
 * resets the static point total, sets the markers and adds points track by track, then starts the
 * bar tween and the count-up that Update advances every frame.
 */
using DG.Tweening;
using RaceCentral.Azure.Models;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
	public class TourProgressPanel : MonoBehaviour
	{
		static float ProgressPoints { get; set; }
		/// <summary>
		/// First to fourth tiers add 10, 8, 6 and 4 points; progress is the point total divided by
		/// this maximum.
		/// </summary>
		const float TOUR_TIER_MAX_POINTS = 50;
		const int TOUR_TIER_POINTS_1 = 10;
		const int TOUR_TIER_POINTS_2 = 8;
		const int TOUR_TIER_POINTS_3 = 6;
		const int TOUR_TIER_POINTS_4 = 4;

		private float barTextTimer;
		private int targetTotal;
		private int updatedTotal;
		private bool updateRewards;

		[Header("Progress Elements")]
		public Sprite SelectedRaceMarker; // The mark that appears over the selected track on the progress panel
		public Image[] RaceMarkers; // The markers that appear for each location you have to race (but only for the selected Tour)
		public Image[] TierMarkers; // The markers that appears on top of race markers after successfully completed a race
		public Sprite[] TierTrophieSprites; // The sprites of the diffrent tiers trophies

		public Image ProgressBar; // The big progressbar
		public Text ProgressBarText; // progress amount on progress bar

		/// <summary>
		/// Width in UI units used as the full bar.
		/// </summary>
		private float progressBarWidth = 119;


		private void OnEnable()
		{
			SetTourProgress();
		}

		public void SetTourProgress()
		{
			ProgressPoints = 0;
			for (int i = 0; i < OnlineTrackHandler.NumOfTracks; i++)
			{
				if (OnlineTrackHandler.OnlineTracks[i].PlayerTier != null)
				{
					SetTierMarkers(OnlineTrackHandler.OnlineTracks[i].PlayerTier, i);
					// TierMarkers is indexed directly here, so it needs an entry for every track.
					TierMarkers[i].gameObject.SetActive(true);
				}
				else
				{
					TierMarkers[i].gameObject.SetActive(false);
				}

				if (OnlineTrackHandler.OnlineTracks[i].MapData.Id == GameManager.CurrentTrackId)
				{
					// The current track's marker gets a DOTween punch-scale whether or not it is
					// shown.
					TierMarkers[i].rectTransform.DOPunchScale(new Vector3(0.7f, 0.7f, 0.7f), 0.7f, 3, 0.6f);
				}
			}
			StartUpdates();
		}

		private void StartUpdates()
		{
			updateRewards = true;
			barTextTimer = 0;

			UpdateProgressBar();
		}

		private void UpdateProgressBar()
		{
			// Example: first, second and fourth tiers give 10 + 8 + 4 = 22 points, so progress is
			// 0.44. The bar tweens over 1.5 s to about 52.4 of 119 units, and targetTotal becomes
			// 44. The width is zeroed first, so the bar grows from empty on each call.
			float progressValue = ProgressPoints / TOUR_TIER_MAX_POINTS;
			float barHeight = ProgressBar.GetComponent<RectTransform>().rect.height;

			ProgressBar.rectTransform.sizeDelta = new Vector2(0, barHeight);

			float newBarSize = Mathf.Lerp(0, progressBarWidth, progressValue);
			targetTotal = Mathf.FloorToInt(progressValue * 100);

			ProgressBar.rectTransform.DOSizeDelta(new Vector2(newBarSize, barHeight), 1.5f);
		}

		private void AddProgressPoints(int points)
		{
			ProgressPoints += points;
		}

		private void SetTierMarkers(RewardTier? tier, int trackIndex)
		{
			if (tier != null)
				switch (tier)
				{
					case RewardTier.First:
						{
							// A marker array that is too short only logs an error; the points are
							// still added.
							if (TierMarkers.Length > trackIndex)
							{
								TierMarkers[trackIndex].sprite = TierTrophieSprites[0];
							}
							else
							{
								Debug.LogError("SetTierMarker Error!:" + trackIndex);
							}
							AddProgressPoints(TOUR_TIER_POINTS_1);
							break;
						}
					case RewardTier.Second:
						{
							if (TierMarkers.Length > trackIndex)
							{
								TierMarkers[trackIndex].sprite = TierTrophieSprites[1];
							}
							else
							{
								Debug.LogError("SetTierMarker Error!:" + trackIndex);
							}
							AddProgressPoints(TOUR_TIER_POINTS_2);
							break;
						}
					case RewardTier.Third:
						{
							if (TierMarkers.Length > trackIndex)
							{
								TierMarkers[trackIndex].sprite = TierTrophieSprites[2];
							}
							else
							{
								Debug.LogError("SetTierMarker Error!:" + trackIndex);
							}
							AddProgressPoints(TOUR_TIER_POINTS_3);
							break;
						}
					case RewardTier.Fourth:
						{
							if (TierMarkers.Length > trackIndex)
							{
								TierMarkers[trackIndex].sprite = TierTrophieSprites[3];
							}
							else
							{
								Debug.LogError("SetTierMarker Error!:" + trackIndex);
							}
							AddProgressPoints(TOUR_TIER_POINTS_4);
							break;
						}
				}
		}

		private void UpdateRewardTextFields()
		{
			// The timer rises by 0.75 per second, so the count reaches targetTotal after about
			// 1.33 s, and the int cast truncates. With targetTotal 0 it stops on the first frame,
			// showing "0%".
			barTextTimer += Time.deltaTime * 0.75f;
			updatedTotal = (int)Mathf.Lerp(0f, targetTotal, barTextTimer);
			ProgressBarText.text = updatedTotal + "%";

			if (updatedTotal >= targetTotal)
			{
				targetTotal = 0;
				updateRewards = false;
			}
		}

		private void Update()
		{
			if (updateRewards)
			{
				UpdateRewardTextFields();
			}
		}


	}
}
