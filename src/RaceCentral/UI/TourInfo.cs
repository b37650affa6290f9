/*
 * Builds one clickable race marker per online track under the progression panel when the object is
 * enabled, and destroys them when it is disabled. Each marker's image and tier image go into two
 * lists that UpdateTourProgress reads by track index, so it must run after the markers exist and
 * while the track count is unchanged. UpdateTourProgress shows the creator details for the track
 * whose id matches GameManager.CurrentTrackId, enlarges that marker and shows a trophy for every
 * track with a player tier. The static properties derive tour state from which tracks have a tier.
 */
using DG.Tweening;
using Bellaria.Facebook;
using RaceCentral.Azure.Models;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    /// <summary>
    ///     Contains all necessary information about a tour.
    /// </summary>
    public class TourInfo : MonoBehaviour
    {
        [Header("Progress Elements")]
        public Sprite UnselectedRaceMarker;
        public Sprite SelectedRaceMarker;
        public Sprite[] TierTrophieSprites;
        public GameObject RaceMarkerPrefab;
        public Transform ProgressionPanel;

        [Header("Track Creator Info")]
        public Image Avatar;
        public Text TrackCreatorNameText;
        public Text TargetTimeText;
        public Text CurrentTrackNum;

        /// <summary>
        /// Both lists are filled in track order by SetTourProgressBar. An index here matches a
        /// track index only while every marker adds one entry to both lists.
        /// </summary>
        private List<Image> RaceMarkersImages = new List<Image>();
        private List<Image> TierMarkers = new List<Image>();

        /// <summary>
        /// True as soon as any track has a player tier; with no tracks the result is false.
        /// </summary>
        public static bool TourStarted
        {
            get
            {
                bool tourStarted = false;
                for (int i = 0; i < OnlineTrackHandler.NumOfTracks; i++)
                {
                    if (OnlineTrackHandler.OnlineTracks[i].PlayerTier.HasValue)
                    {
                        tourStarted = true;
                        break;
                    }
                }
                return tourStarted;
            }
        }
        /// <summary>
        /// True only when every track has a player tier. With no tracks the loop never runs, so the
        /// result is true.
        /// </summary>
        public static bool TourFinished
        {
            get
            {
                bool tourFinished = true;
                for (int i = 0; i < OnlineTrackHandler.NumOfTracks; i++)
                {
                    if (!OnlineTrackHandler.OnlineTracks[i].PlayerTier.HasValue)
                    {
                        tourFinished = false;
                        break;
                    }
                }
                return tourFinished;
            }
        }
        /// <summary>
        /// True once at least two tracks have a tier, in any positions. For example, tiers on
        /// tracks 0 and 3 bring the count to 2 at i = 3.
        /// </summary>
        public static bool TutorialTourReadyForGarage
        {
            get
            {
                int tierCounter = 0;
                bool atLeastCompleted2Tracks = false;
                for (int i = 0; i < OnlineTrackHandler.NumOfTracks; i++)
                {
                    if (OnlineTrackHandler.OnlineTracks[i].PlayerTier.HasValue)
                        tierCounter++;
                    if (tierCounter >= 2)
                    {
                        atLeastCompleted2Tracks = true;
                        break;
                    }
                }
                return atLeastCompleted2Tracks;
            }
        }

        private void OnEnable()
        {
            // Clearing first keeps a repeated enable from stacking a new set of markers on top of
            // any old ones.
            ClearProgressionBar();
            SetTourProgressBar();
        }

        private void OnDisable()
        {
            ClearProgressionBar();
        }

        private void SetTourProgressBar()
        {
            for (int i = 0; i < OnlineTrackHandler.NumOfTracks; i++)
            {
                GameObject newMarker = Instantiate(RaceMarkerPrefab);
                newMarker.transform.SetParent(ProgressionPanel);
                // SetParent keeps the world transform, so the local position and scale are reset
                // to place the marker at the panel's origin and scale.
                newMarker.transform.localPosition = new Vector3(0, 0, 0);
                newMarker.transform.localScale = new Vector3(1, 1, 1);
                // This copy gives each click listener its own track index. A for loop shares one
                // variable, so capturing i directly would hand every marker the final count.
                var index = i;

                Image markerImage = newMarker.GetComponent<Image>();
                newMarker.GetComponent<Button>().onClick.AddListener(() => UIManager.instance.GetMenu<RaceMenu>().RaceMarkerButton(index));
                newMarker.GetComponent<ProgressPanelRaceMarker>().PositionText.gameObject.SetActive(false);

                if (markerImage != null)
                    RaceMarkersImages.Add(markerImage);
                if(newMarker.GetComponentInChildren<ProgressPanelRaceMarker>().TierImage != null)
                    TierMarkers.Add(newMarker.GetComponentInChildren<ProgressPanelRaceMarker>().TierImage);
            }
        }

        public void UpdateTourProgress()
        {
            
            for(int i = 0; i < OnlineTrackHandler.NumOfTracks; i++)
            {
                // Checks if the current track is the one chosen by the player
                if (OnlineTrackHandler.OnlineTracks[i].MapData.Id == GameManager.CurrentTrackId)
                {
                    // The returned sprite is shown at once, and TrackCreatorAvatarCallback
                    // replaces it whenever it is called with a sprite.
                    Avatar.sprite = AvatarManager.instance.GetPlayerAvatar(OnlineTrackHandler.OnlineTracks[i].Creator.AvatarCode, OnlineTrackHandler.OnlineTracks[i].Creator.FacebookId, 80, TrackCreatorAvatarCallback);
                    TrackCreatorNameText.text = OnlineTrackHandler.OnlineTracks[i].Creator.Nickname;
                    TargetTimeText.text = GameManager.FloatToTime(OnlineTrackHandler.OnlineTracks[i].MapData.TargetTime, "#0:00.00");
                    RaceMarkersImages[i].sprite = SelectedRaceMarker;
                    // DOTween scales the selected marker to 1.4 over 0.2 seconds. Other markers
                    // tween back to 1 only when they are not already at that scale, which avoids
                    // starting a tween on every update.
                    RaceMarkersImages[i].rectTransform.DOScale(1.4f, 0.2f);
                }
                else
                {
                    RaceMarkersImages[i].sprite = UnselectedRaceMarker;
                    if(RaceMarkersImages[i].rectTransform.localScale != new Vector3(1, 1, 1))
                            RaceMarkersImages[i].rectTransform.DOScale(1f, 0.2f);
                }

                // Checks if the player has completed a certain track
                // Yes -> Get the reward tier the player got for that track
                // No -> Track's TierReward marker is invisible
                if(OnlineTrackHandler.OnlineTracks[i].PlayerTier.HasValue)
                {
                    SetTierMarkers(OnlineTrackHandler.OnlineTracks[i].PlayerTier, i);
                    TierMarkers[i].gameObject.SetActive(true);
                }
                else if(OnlineTrackHandler.OnlineTracks[i].IsCompleted)
                {
                    SetTierMarkers(OnlineTrackHandler.OnlineTracks[i].PlayerTier, i);
                    TierMarkers[i].gameObject.SetActive(false);
                }
                else
                    TierMarkers[i].gameObject.SetActive(false);
            }
        }

        private void SetSelectedMarker(bool selected)
        {

        }

        private void TrackCreatorAvatarCallback(Sprite sprite)
        {
            if (Avatar != null)
                Avatar.sprite = sprite;
        }

        /// <summary>
        /// Maps First through Fourth to TierTrophieSprites slots 0 to 3, so the array needs at
        /// least four entries. A null tier or any other value leaves the sprite unchanged.
        /// </summary>
        private void SetTierMarkers(RewardTier? tier, int trackIndex)
        {
            if (!tier.HasValue)
                return;

            switch (tier.Value)
            {
                case RewardTier.First:
                    TierMarkers[trackIndex].sprite = TierTrophieSprites[0];
                    break;
                case RewardTier.Second:
                    TierMarkers[trackIndex].sprite = TierTrophieSprites[1];
                    break;
                case RewardTier.Third:
                    TierMarkers[trackIndex].sprite = TierTrophieSprites[2];
                    break;
                case RewardTier.Fourth:
                    TierMarkers[trackIndex].sprite = TierTrophieSprites[3];
                    break;
            }
        }

        /// <summary>
        /// Only the marker images' objects are destroyed. Both lists are emptied so the next
        /// SetTourProgressBar starts indexing again from zero.
        /// </summary>
        private void ClearProgressionBar()
        {
            for (int i = 0; i < RaceMarkersImages.Count; i++)
            {
                Destroy(RaceMarkersImages[i].gameObject);
            } 
            RaceMarkersImages.Clear();
            TierMarkers.Clear();
        }
    }
}
