using System.Collections.Generic;
using System.Linq;
using Bellaria.Azure;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;

/// <summary>
/// Holds the tour's tracks from TourApi: the active tour's maps, or a fresh random tour.
/// </summary>
public class OnlineTrackHandler : MonoBehaviour
{
    public static OnlineTrackHandler instance;

    public static List<TourMapPreview> OnlineTracks = new List<TourMapPreview>();
    public static int NumOfTracks;

    /// <summary>
    /// TourProgressPanel gives at most 10 of its 50 points per track.
    /// </summary>
    const int TOUR_TRACK_COUNT = 5;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        LoginManager.OnPlayerLogin += LoginEventHandler;
    }

    void OnDisable()
    {
        LoginManager.OnPlayerLogin -= LoginEventHandler;
    }

    /// <summary>
    /// Each login (every menu load) reloads the maps of the active tour; without one, a new random
    /// tour is drawn and kept.
    /// </summary>
    private void LoginEventHandler(LoginPlayerResult value)
    {
        if (PlayerProgression.ActiveTour != null && PlayerProgression.ActiveTour.MapIds.Length > 0)
        {
            RaceCentralClient.TourApi.GetMaps(PlayerProgression.ActiveTour.MapIds, GetTracksCallback);
        }
        else
        {
            RaceCentralClient.TourApi.GetRandom(TOUR_TRACK_COUNT, GetTracksCallback);
        }
    }

    private void GetTracksCallback(Result<List<TourMapPreview>> response)
    {
        if (response.Success)
        {
            OnlineTracks = response.Data;
            NumOfTracks = OnlineTracks.Count;
            PlayerProgression.ActiveTour = new ActiveTourData { MapIds = OnlineTracks.Select(x => x.MapData.Id).ToArray() };
        }
        else
        {
            Debug.Log("Tour tracks fetch failed! " + response.Error);
        }
    }

    /// <summary>
    /// Index of the map in the tour, -1 when it is not a tour map.
    /// </summary>
    public int GetTrackIndexWithID(string mapId)
    {
        return OnlineTracks.FindIndex(x => x.MapData.Id == mapId);
    }

    public bool isFoundOnlineTracks()
    {
        return NumOfTracks > 0;
    }

    /// <summary>
    /// The track's rating score as a fraction of the best-rated tour track (0..1); 0 when unknown.
    /// </summary>
    public float GetTrackRate(string mapId)
    {
        int index = GetTrackIndexWithID(mapId);
        int maxScore = OnlineTracks.Count > 0 ? OnlineTracks.Max(x => x.Score) : 0;
        if (index < 0 || maxScore <= 0)
        {
            return 0f;
        }
        return (float)OnlineTracks[index].Score / maxScore;
    }
}
