using System;
using System.Collections.Generic;
using Bellaria;
using GoKart;
using RaceCentral.Azure.Models;
using UnityEngine;
using static RaceCentral.Enums;

/// <summary>
/// The race and session hub: scenes, windows, the game mode, the chosen track and car, and the
/// race's times and scores.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    /// <summary>
    /// Cells of a track grid (4 by 4); the track arrays hold one entry per cell.
    /// </summary>
    private const int TRACK_CELLS = 16;

    public static int[] Track = new int[TRACK_CELLS];
    public static int[] Track_rotates = new int[TRACK_CELLS];
    public static int[] Track_Block_Type = new int[TRACK_CELLS];
    public static Window PreviousWindow;
    public static Scene CurrentScene;
    public static Scene NextScene;
    public static Window CurrentWindow;
    public static bool IsPaused;
    /// <summary>
    /// Set by a soft reset, which returns the game to the menu after a lost connection.
    /// </summary>
    public static bool IsReset;

    /// <summary>
    /// additive keeps the loaded scenes (the start loads InitScene beside the splash); otherwise
    /// the scene replaces them and, when it is one of the game's scenes, becomes CurrentScene.
    /// </summary>
    public static void LoadScene(string name, bool additive)
    {
        SetCurrentScene(name, additive);
        UnityEngine.SceneManagement.SceneManager.LoadScene(name, additive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);
    }

    public static void LoadScene(Scene scene, bool additive)
    {
        LoadScene(scene.ToString(), additive);
    }

    /// <summary>
    /// Like LoadScene, but the scene loads in the next frame, when the operation is done.
    /// </summary>
    public static AsyncOperation LoadSceneAsync(string name, bool additive)
    {
        SetCurrentScene(name, additive);
        return UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name, additive ? UnityEngine.SceneManagement.LoadSceneMode.Additive : UnityEngine.SceneManagement.LoadSceneMode.Single);
    }

    private static void SetCurrentScene(string name, bool additive)
    {
        Scene scene;
        if (!additive && Enum.TryParse(name, out scene))
        {
            CurrentScene = scene;
        }
    }

    public static GameModes CurrentGameMode;

    /// <summary>
    /// Races the map in the current game mode: the map becomes the race's track with its target
    /// time, and the game scene loads behind the exit transition, as EventManager.StartEvent does.
    /// </summary>
    public static void StartRace(MapData map)
    {
        CurrentTrackId = map.Id;
        selectedTrackTargetTime = map.TargetTime;
        string[] blockChars = Utilities.GetListFromCommaSeparated(map.BlockCharacters);
        string[] rotationChars = Utilities.GetListFromCommaSeparated(map.RotationCharacters);
        string[] typeChars = Utilities.GetListFromCommaSeparated(map.TypeCharacters);
        for (int i = 0; i < TRACK_CELLS; i++)
        {
            Track[i] = int.Parse(blockChars[i]);
            Track_rotates[i] = int.Parse(rotationChars[i]);
            Track_Block_Type[i] = int.Parse(typeChars[i]);
        }

        PreviousWindow = CurrentWindow;
        CurrentWindow = Window.InGame;
        NextScene = Scene.GameScene;
        TransitionManager.instance.CloseScene();
        PopupManager.instance.CloseAllPopups();
    }

    /// <summary>
    /// The map id of the track chosen for the race.
    /// </summary>
    public static string CurrentTrackId;
    public static float selectedTrackTargetTime;
    public static int LapsInRace;
    public static List<float> lapTimes = new List<float>();

    public static string UserId
    {
        get { return RaceCentralClient.CurrentPlayer.Id; }
    }

    /// <summary>
    /// The race's scoreboard in position order.
    /// </summary>
    public static List<BaseHighscore> HighScores = new List<BaseHighscore>();

    public static event Action<Mailbox> OnMailboxUpdated;

    private Mailbox mailbox;

    /// <summary>
    /// Setting it raises OnMailboxUpdated.
    /// </summary>
    public Mailbox Mailbox
    {
        get { return mailbox; }
        set
        {
            mailbox = value;
            if (OnMailboxUpdated != null)
            {
                OnMailboxUpdated(value);
            }
        }
    }

    public static bool isRaceFinish;
    public static Car selectedCar = new Car();

    public void ResetHighscoreList()
    {
        HighScores.Clear();
    }

    /// <summary>
    /// Renders seconds in one of the patterns the UI passes; the sign is left to the caller.
    /// "#0:00.00" and "0:00.00" give 1:05.30, "#0:00:00" 1:05:30, "00'00'00" 01'05'30, "0:00" 1:05
    /// (minutes and whole seconds), while "00'00", "00.00" and "split" show the total seconds and
    /// hundredths (65'30, 65.30, 65.30). Any other pattern is treated as "#0:00.00".
    /// </summary>
    public static string FloatToTime(float seconds, string format)
    {
        int hundredths = (int)Math.Round(seconds * 100f);
        int minutes = hundredths / 6000;
        int secs = hundredths / 100 % 60;
        int fraction = hundredths % 100;
        switch (format)
        {
            case "#0:00:00":
                return string.Format("{0}:{1:00}:{2:00}", minutes, secs, fraction);
            case "00'00'00":
                return string.Format("{0:00}'{1:00}'{2:00}", minutes, secs, fraction);
            case "0:00":
                return string.Format("{0}:{1:00}", minutes, secs);
            case "00'00":
                return string.Format("{0:00}'{1:00}", hundredths / 100, fraction);
            case "00.00":
                return string.Format("{0:00}.{1:00}", hundredths / 100, fraction);
            case "split":
                return string.Format("{0}.{1:00}", hundredths / 100, fraction);
            default:
                return string.Format("{0}:{1:00}.{2:00}", minutes, secs, fraction);
        }
    }

    /// <summary>
    /// The best lap of this race, and the player's stored best on the track (0 = none).
    /// </summary>
    public static float RaceBestLap;
    public static float CurrentPlayerBestLap;

    /// <summary>
    /// The cup standings of the race's cup.
    /// </summary>
    public static List<CupStandingItem> CupStandingScores = new List<CupStandingItem>();

    /// <summary>
    /// Offline finishers, leader first.
    /// </summary>
    public static List<RacerResult> RaceHighScore = new List<RacerResult>();

    /// <summary>
    /// The track being tested before it is published.
    /// </summary>
    public static TrackSendValues SendTrackValues;

    public bool IsShowingRaceResults;

    /// <summary>
    /// Saves this race (RaceBestLap, the sum of lapTimes) as the player's entry in HighScores when
    /// it has none or the race beats it (in total in Cup mode, in best lap otherwise), then orders
    /// the list the same way.
    /// </summary>
    public void UpdateAndSetPlayerScore()
    {
        bool byTotal = CurrentGameMode == GameModes.Cup;
        float total = 0;
        foreach (float lap in lapTimes)
        {
            total += lap;
        }
        BaseHighscore score = HighScores.Find(x => x.Player.Id == UserId);
        if (score == null)
        {
            score = new BaseHighscore() { Player = RaceCentralClient.CurrentPlayer, MapId = CurrentTrackId, BestLap = RaceBestLap, Total = total };
            HighScores.Add(score);
        }
        else if (byTotal ? total < score.Total : RaceBestLap < score.BestLap)
        {
            score.BestLap = RaceBestLap;
            score.Total = total;
        }
        HighScores.Sort((a, b) => byTotal ? a.Total.CompareTo(b.Total) : a.BestLap.CompareTo(b.BestLap));
    }

    void Awake()
    {
        instance = this;
    }
}
