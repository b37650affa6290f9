using System;
using System.Collections.Generic;
using Bellaria;
using Bellaria.Azure;
using Bellaria.Localization;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;

/// <summary>
/// Holds the current cup from CupApi.Get and the player's place on each of its maps.
/// </summary>
public class CupManager : MonoBehaviour
{
    public static CupManager instance;

    public static CupPreview SelectedCup;

    /// <summary>
    /// The player's place per cup map, in map order; null where the player has none. Kept across
    /// scenes like SelectedCup, so the race has what the menu's login fetched.
    /// </summary>
    public int?[] Positions
    {
        get { return positions; }
        set { positions = value; }
    }

    private static int?[] positions = new int?[0];

    private float cupRefreshTime;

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
    /// Each login (every menu load) fetches the cup afresh, then the player's positions in its pool.
    /// </summary>
    private void LoginEventHandler(LoginPlayerResult value)
    {
        RaceCentralClient.CupApi.Get(GetCupCallback);
    }

    private void GetCupCallback(Result<CupPreview> response)
    {
        if (response.Success)
        {
            SelectedCup = response.Data;
            cupRefreshTime = Time.realtimeSinceStartup;
            RaceCentralClient.CupApi.GetCupPositions(RaceCentralClient.CurrentPlayer.Id, SelectedCup.CupPoolId, GetCupPositionsCallback);
        }
        else
        {
            Debug.Log("Cup fetch failed! " + response.Error);
        }
    }

    private void GetCupPositionsCallback(Result<List<int?>> response)
    {
        if (response.Success)
        {
            Positions = response.Data.ToArray();
        }
        else
        {
            Debug.Log("Cup positions fetch failed! " + response.Error);
        }
    }

    /// <summary>
    /// The map of the current track when it belongs to the cup, otherwise null.
    /// </summary>
    public MapData SelectedMapData
    {
        get
        {
            int index = GetIndexWithMapId(GameManager.CurrentTrackId);
            return index < 0 ? null : SelectedCup.MapPreviews[index].MapData;
        }
    }

    /// <summary>
    /// Zero-based index of the map in the cup, -1 when it is not a cup map.
    /// </summary>
    public int GetIndexWithMapId(string mapId)
    {
        for (int i = 0; i < GetCupMapCount(); i++)
        {
            if (GetCupMapId(i) == mapId)
            {
                return i;
            }
        }
        return -1;
    }

    public int GetCupMapCount()
    {
        return isCupTracks() ? SelectedCup.MapPreviews.Count : 0;
    }

    /// <summary>
    /// Returns the map id of the cup's map at index.
    /// </summary>
    public string GetCupMapId(int index)
    {
        return SelectedCup.MapPreviews[index].MapData.Id;
    }

    public int GetCurrentRace()
    {
        return GetIndexWithMapId(GameManager.CurrentTrackId);
    }

    public bool isCupTracks()
    {
        return SelectedCup != null && SelectedCup.MapPreviews != null && SelectedCup.MapPreviews.Count > 0;
    }

    /// <summary>
    /// Counts down from the cup's TimeLeft since it arrived, like EventManager.GetRemainingEventTime.
    /// </summary>
    public string GetRemainingCupTime()
    {
        if (SelectedCup == null)
        {
            return BellariaLanguageManager.GetText("UI.CupUnavailable");
        }
        TimeSpan diffTimeSpan = TimeSpan.FromSeconds(Time.realtimeSinceStartup - cupRefreshTime);
        if (diffTimeSpan > SelectedCup.TimeLeft)
        {
            return "0h 0m";
        }
        return Utilities.GetTimeFormat(SelectedCup.TimeLeft - diffTimeSpan, 2);
    }
}
