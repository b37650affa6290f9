/*
 * Builds the cup progress bar, with one clickable marker per cup map, and updates it during a
 * race. OnEnable destroys any old markers and then creates new ones, and OnDisable destroys them
 * again, so the RaceMarkers list always matches the markers on screen. UpdateCupProgress
 * highlights the marker whose map matches the current track and then calls UpdateBarPositions,
 * which writes each finished race's position or "DNF" under its marker. The index-based lookups
 * assume the cup's map count has not changed since the markers were built.
 */
using System;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class CupInfo : MonoBehaviour
    {
        [Header("Progress Elements")]
        
        public Sprite UnselectedRaceMarker;
        public Sprite SelectedRaceMarker;
        public Transform ProgressionPanel;
        public GameObject RaceMarkerPrefab;
        public ScrollRectSnap ScrollSnap;
 
        /// <summary>
        /// Holds the instantiated markers in map order, so the marker at index i belongs to cup map
        /// i.
        /// </summary>
        private List<GameObject> RaceMarkers = new List<GameObject>();
        
        private void OnEnable()
        {
            // Clearing first keeps an enable after an earlier build from leaving duplicate
            // markers.
            ClearProgressionBar();
            SetCupProgressBar();
        }

        private void OnDisable()
        {
            ClearProgressionBar();
        }

        private void SetCupProgressBar()
        {
            for (int i = 0; i < CupManager.instance.GetCupMapCount(); i++)
            {
                var raceMarker = Instantiate(RaceMarkerPrefab);
                raceMarker.transform.SetParent(ProgressionPanel);
                raceMarker.transform.localPosition = Vector3.zero;
                raceMarker.transform.localScale = Vector3.one;

                // Each iteration copies the loop variable, so every listener passes its own map
                // index rather than the loop's final value.
                int index = i;
                raceMarker.GetComponent<Button>().onClick.AddListener(() => UIManager.instance.GetMenu<RaceMenu>().RaceMarkerButton(index));
                // The tier image starts hidden on every new marker.
                raceMarker.GetComponent<ProgressPanelRaceMarker>().TierImage.gameObject.SetActive(false);
                RaceMarkers.Add(raceMarker);
            }
        }

        public void UpdateCupProgress()
        {
            for (int i = 0; i < CupManager.instance.GetCupMapCount(); i++)
            {
                // Markers change only while the race menu is the current window, and in any other
                // window the call does nothing.
                if (GameManager.CurrentWindow == Enums.Window.RaceMenu)
                {
                    // The matching marker gets the selected sprite and grows to 1.4 times its size
                    // over 0.2 seconds.
                    if(CupManager.instance.GetCupMapId(i) == GameManager.CurrentTrackId)
                    {
                        RaceMarkers[i].GetComponent<Image>().sprite = SelectedRaceMarker;
                        RaceMarkers[i].GetComponent<Image>().rectTransform.DOScale(1.4f, 0.2f);
                        print("trackid: " + GameManager.CurrentTrackId);
                    }
                    else
                    {
                        RaceMarkers[i].GetComponent<Image>().sprite = UnselectedRaceMarker;
                        // A non-matching marker scales back to 1 only when it is not already at
                        // that size.
                        if (RaceMarkers[i].GetComponent<Image>().rectTransform.localScale != Vector3.one)
                        {
                            RaceMarkers[i].GetComponent<Image>().rectTransform.DOScale(1, 0.2f);
                        }
                    }
                    UpdateBarPositions(CupManager.instance.Positions);
                }
            }
        }

        private void ClearProgressionBar()
        {
            for (int i = 0; i < RaceMarkers.Count; i++)
            {
                Destroy(RaceMarkers[i].gameObject);
            }

            RaceMarkers.Clear();
        }

        /// <summary>
        /// Marker i reads paramPositions[i], and markers beyond the array's length are left
        /// unchanged. For example, with positions {2, null, null}, where map 1 is completed and map
        /// 2 is not, the markers show "2", then "DNF", and the third is hidden.
        /// </summary>
        public void UpdateBarPositions(int?[] paramPositions)
        {
            for (int i = 0; i < RaceMarkers.Count; i++)
            {
                if (paramPositions.Length > i)
                {
                    if (paramPositions[i] != null)
                    {
                        RaceMarkers[i].GetComponent<ProgressPanelRaceMarker>().PositionText.text = paramPositions[i].ToString();
                        RaceMarkers[i].GetComponent<ProgressPanelRaceMarker>().PositionText.gameObject.SetActive(true);
                    }
                    else if (CupManager.SelectedCup.MapPreviews[i].IsCompleted)
                    {
                        RaceMarkers[i].GetComponent<ProgressPanelRaceMarker>().PositionText.text = "DNF";
                        RaceMarkers[i].GetComponent<ProgressPanelRaceMarker>().PositionText.gameObject.SetActive(true);
                    }
                    else
                    {
                        RaceMarkers[i].GetComponent<ProgressPanelRaceMarker>().PositionText.text = string.Empty;
                        RaceMarkers[i].GetComponent<ProgressPanelRaceMarker>().PositionText.gameObject.SetActive(false);
                        
                    }
                }
            }
        }
    }
}
