using System.Linq;
using Bellaria.GhostSystem;
using RaceCentral.UI;
using UnityEngine;
using static RaceCentral.Enums;

/// <summary>
/// The race, on the finish line's trigger: it times each lap of the player's car, keeps the HUD,
/// the speedometer and the ghost going, and at the finish hands the race to
/// GameManagerBackendHandler, whose score post opens the mode's result panel.
/// </summary>
public class RaceController : MonoBehaviour
{
    /// <summary>
    /// Laps of a lap race (the three-lap race of the HUD's lap counter); an event has no lap count.
    /// </summary>
    private const int RACE_LAPS = 3;

    /// <summary>
    /// The speed at which the speedometer is full.
    /// </summary>
    private const float TOP_SPEED_KMH = 100f;

    /// <summary>
    /// The start panels of the modes that show one before the race; other modes start at once.
    /// </summary>
    public EventStartPanel EventStartPanel;
    public CupStartPanel CupStartPanel;
    public TrackSendStartPanel TrackSendStartPanel;

    private GameObject startPanel;
    private bool racing;
    private float lapTime;
    private float totalTime;

    private InGameHUD Hud
    {
        get { return InGameUIManager.instance.HUD; }
    }

    /// <summary>
    /// Resets the race's values, sets the HUD and the result dialog up for the mode, starts the
    /// ghost and fetches the board as it is before the race.
    /// </summary>
    void Start()
    {
        GameManager.lapTimes.Clear();
        GameManager.RaceBestLap = 0;
        GameManager.CurrentPlayerBestLap = 0;
        GameManager.HighScores.Clear();
        GameManager.isRaceFinish = false;
        GameManagerBackendHandler.FindHighScores = false;
        GameManager.LapsInRace = GameManager.CurrentGameMode == GameModes.Event ? 0 : RACE_LAPS;

        Hud.InitHud(GameManager.CurrentGameMode);
        Hud.UpdateLapCounter(0);
        UIDialogManager.instance.GetDialog<HighscoreDialog>().Init();
        GhostManager.Instance.StartRecording();
        GameManagerBackendHandler.GetRaceScores();

        if (GameManager.CurrentGameMode == GameModes.Event)
        {
            startPanel = EventStartPanel.gameObject;
        }
        else if (GameManager.CurrentGameMode == GameModes.Cup)
        {
            startPanel = CupStartPanel.gameObject;
        }
        else if (GameManager.CurrentGameMode == GameModes.TrackSend)
        {
            startPanel = TrackSendStartPanel.gameObject;
        }

        if (startPanel != null)
        {
            startPanel.SetActive(true);
        }
        else
        {
            StartRace();
        }
    }

    /// <summary>
    /// The start panel's start button: hides the panel and starts the clock.
    /// </summary>
    public void StartRace()
    {
        if (startPanel != null)
        {
            startPanel.SetActive(false);
        }
        racing = true;
    }

    /// <summary>
    /// The clock runs on game time, so it stands still while the game is paused.
    /// </summary>
    void Update()
    {
        if (racing && !GameManager.isRaceFinish)
        {
            lapTime += Time.deltaTime;
            totalTime += Time.deltaTime;
            Hud.UpdateCurrentLapTime(lapTime);
            Hud.UpdateTotalTime(totalTime);
            if (GameManager.CurrentGameMode == GameModes.Event)
            {
                Hud.UpdateEventCounter(totalTime);
            }
            Hud.SpeedOMeter.UpdateSpeedoMeter(PlayerControl.instance.GetCarKMHSpeed() / TOP_SPEED_KMH);

            Transform car = PlayerControl.instance.transform;
            GhostManager.Instance.RecordFrame(totalTime, car.position, car.rotation.eulerAngles.z);
        }
    }

    /// <summary>
    /// The player's car crossed the line: the lap is timed against the best lap so far (the
    /// stored one or this race's, whichever is faster). A lap race ends after its laps; an event
    /// ends with the lap that passes the session length, and each lap that betters the session's
    /// best posts it.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (!racing || GameManager.isRaceFinish || other.GetComponent<PlayerControl>() == null)
        {
            return;
        }

        float lap = lapTime;
        lapTime = 0;
        float best = GameManager.RaceBestLap;
        if (best == 0 || (GameManager.CurrentPlayerBestLap != 0 && GameManager.CurrentPlayerBestLap < best))
        {
            best = GameManager.CurrentPlayerBestLap;
        }

        GameManager.lapTimes.Add(lap);
        Hud.UpdateLastLapTime(lap);
        if (best > 0)
        {
            bool improved = lap < best;
            bool leagueRecord = improved && GameManager.HighScores.Count > 0 && GameManager.HighScores.All(x => lap < x.BestLap);
            Hud.UpdateLapTimeDifference(lap - best);
            Hud.ShowLapFeedback(lap - best, improved, leagueRecord);
        }
        bool raceBestImproved = GameManager.RaceBestLap == 0 || lap < GameManager.RaceBestLap;
        if (raceBestImproved)
        {
            GameManager.RaceBestLap = lap;
            Hud.UpdateBestLapTime(lap);
        }

        if (GameManager.CurrentGameMode == GameModes.Event)
        {
            EventManager.Instance.FinishEventLap();
            if (EventManager.Instance.IsEventLastLap(totalTime))
            {
                Finish();
            }
            else if (raceBestImproved)
            {
                Hud.RefreshEventSessionScores(GameManager.RaceBestLap);
            }
        }
        else if (GameManager.lapTimes.Count >= GameManager.LapsInRace)
        {
            Finish();
        }
        else
        {
            Hud.UpdateLapCounter(GameManager.lapTimes.Count);
        }
    }

    private void Finish()
    {
        GameManager.isRaceFinish = true;
        UIDialogManager.instance.GetDialog<HighscoreDialog>().gameObject.SetActive(true);
        GameManagerBackendHandler.SendRaceScore();
    }
}
