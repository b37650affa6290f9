using System.Collections.Generic;
using System.Linq;
using Bellaria.Azure;
using Bellaria.GhostSystem;
using RaceCentral.Azure.Models;
using RaceCentral.UI;
using static RaceCentral.Enums;

/// <summary>
/// The race's score exchange with the backend: the track's board before the race, at the finish
/// the mode's score post that opens the mode's result panel, and publishing a tested track.
/// </summary>
public class GameManagerBackendHandler
{
    /// <summary>
    /// True when the backend returned scores for the race just run.
    /// </summary>
    public static bool FindHighScores;

    /// <summary>
    /// Rows of the tour and my-tracks boards fetched before the race.
    /// </summary>
    private const int TOUR_SCORE_LIMIT = 10;

    private static HighscoreDialog Dialog
    {
        get { return UIDialogManager.instance.GetDialog<HighscoreDialog>(); }
    }

    /// <summary>
    /// Fetches the board of a tour, my-tracks or cup track as it is before the race: its scores
    /// become GameManager.HighScores and the player's best lap on it CurrentPlayerBestLap (0 when
    /// the player has none).
    /// </summary>
    public static void GetRaceScores()
    {
        if (GameManager.CurrentGameMode == GameModes.Cup)
        {
            RaceCentralClient.HighscoreApi.GetCupScore(GameManager.CurrentTrackId, RaceCentralClient.Config.CupMaxParticipants, SortBy.Total,
                CupManager.SelectedCup.CupId, CupManager.SelectedCup.CupPoolId, result => SetRaceScores(result.Success, result.Data));
        }
        else if (GameManager.CurrentGameMode == GameModes.Tour || GameManager.CurrentGameMode == GameModes.MyTracks)
        {
            RaceCentralClient.HighscoreApi.GetTourScore(GameManager.CurrentTrackId, TOUR_SCORE_LIMIT, SortBy.BestLap, FilterBy.Global,
                result => SetRaceScores(result.Success, result.Data));
        }
    }

    private static void SetRaceScores(bool success, ScoreResult scores)
    {
        if (success)
        {
            GameManager.HighScores = Highscores(scores);
            GameManager.CurrentPlayerBestLap = scores.PlayerScore != null ? scores.PlayerScore.Highscore.BestLap : 0;
        }
    }

    private static List<BaseHighscore> Highscores(ScoreResult scores)
    {
        return scores.Scores.Select(x => x.Highscore).ToList();
    }

    /// <summary>
    /// Posts the finished race's score in the current mode; its answer opens the mode's result
    /// panel.
    /// </summary>
    public static void SendRaceScore()
    {
        string mapId = GameManager.CurrentTrackId;
        switch (GameManager.CurrentGameMode)
        {
            case GameModes.Tour:
                RaceCentralClient.HighscoreApi.SendTourScore(mapId, GameManager.lapTimes, Vehicle(), TourScoreCallback);
                break;
            case GameModes.Cup:
                RaceCentralClient.HighscoreApi.SendCupScore(mapId, GameManager.lapTimes, Vehicle(), CupManager.SelectedCup.CupId, CupManager.SelectedCup.CupPoolId, CupScoreCallback);
                break;
            case GameModes.MyTracks:
                RaceCentralClient.HighscoreApi.SendMyTrackScore(mapId, GameManager.lapTimes, Vehicle(), MyTrackScoreCallback);
                break;
            case GameModes.Event:
                // The session's best lap, posted as InGameHUD.RefreshEventSessionScores posts it.
                EventPreview activeEvent = EventManager.ActiveEvent;
                RaceCentralClient.HighscoreApi.SendEventScore(activeEvent.MapPreview.MapData.Id, activeEvent.EventId, activeEvent.EventPoolId, GameManager.RaceBestLap, activeEvent.VehicleData, EventScoreCallback);
                break;
            case GameModes.TrackSend:
                // A track under test is not on the backend yet; its result offers to publish it.
                Dialog.ShowResultPanel(FinishedRaceType.TrackSend);
                break;
        }
    }

    /// <summary>
    /// The track test result's publish button: the tested track goes into its slot with the
    /// race's laps, the car and the ghost of the race; once published, the game goes back to the
    /// menu.
    /// </summary>
    public static void PublishTrack()
    {
        TrackSendValues track = GameManager.SendTrackValues;
        GhostManager.Instance.GetGhostDataAsStringAsync(ghost => RaceCentralClient.MapDataApi.Send(track.Slot, track.TrackValue, track.Blocks, track.Rotations,
            track.Types, track.Decorations, GameManager.lapTimes.Sum(), GameManager.lapTimes, Vehicle(), ghost, PublishTrackCallback));
    }

    private static void PublishTrackCallback(Result<MapData> result)
    {
        if (result.Success)
        {
            InGameUIManager.instance.BackToMainMenu();
        }
        else
        {
            ErrorManager.ShowFatalError(result.Error.Message);
        }
    }

    /// <summary>
    /// The selected car; without a code, the player's last used car.
    /// </summary>
    private static VehicleData Vehicle()
    {
        Car car = GameManager.selectedCar;
        return new VehicleData()
        {
            Code = string.IsNullOrEmpty(car.Code) ? PlayerProgression.LastUsedCar : car.Code,
            GripUpgrades = car.GripUpgrades,
            TopSpeedUpgrades = car.TopSpeedUpgrades,
            TurnSpeedUpgrades = car.TurnSpeedUpgrades
        };
    }

    /// <summary>
    /// The run is judged against the board from before the race; the track's tier is taken from
    /// the answer only after that, since the judging reads the tier the track had.
    /// </summary>
    private static void TourScoreCallback(Result<PostTourScoreResult> result)
    {
        FindHighScores = result.Success;
        Dialog.ShowResultPanel(FinishedRaceType.TimeAttackRewards);
        Dialog.CheckPlayerTourResults(GameManager.HighScores, GameManager.RaceBestLap, GameManager.CurrentPlayerBestLap,
            result.Success && result.Data.PlayerScore != null ? result.Data.PlayerScore.Position : 0);
        if (result.Success)
        {
            OnlineTrackHandler.OnlineTracks[OnlineTrackHandler.instance.GetTrackIndexWithID(GameManager.CurrentTrackId)].PlayerTier = result.Data.RewardTier;
        }
    }

    /// <summary>
    /// The place is judged against the board from before the race; the answer's board and
    /// standings are the ones the standings button shows.
    /// </summary>
    private static void CupScoreCallback(Result<PostCupScoreResult> result)
    {
        Dialog.CheckPlayerCupResults(GameManager.HighScores, GameManager.lapTimes.Sum());
        if (result.Success)
        {
            GameManager.HighScores = Highscores(result.Data);
            GameManager.CupStandingScores = result.Data.ScoreboardItems;
        }
        Dialog.ShowResultPanel(FinishedRaceType.CupFinish);
    }

    private static void MyTrackScoreCallback(Result<PostScoreResult> result)
    {
        FindHighScores = result.Success;
        if (result.Success)
        {
            GameManager.HighScores = Highscores(result.Data);
        }
        Dialog.ShowResultPanel(FinishedRaceType.MyTracks);
    }

    /// <summary>
    /// The HUD takes the answer as for any session score, then the event run is finished on the
    /// backend, which answers the player's place.
    /// </summary>
    private static void EventScoreCallback(Result<PostEventScoreResult> result)
    {
        InGameUIManager.instance.HUD.RefreshSessionScoreCallBack(result);
        RaceCentralClient.EventApi.Finish(GameManager.CurrentTrackId, EventFinishCallback);
    }

    private static void EventFinishCallback(Result<int> result)
    {
        Dialog.CheckPlayerEventResults(result.Data);
        Dialog.ShowResultPanel(FinishedRaceType.EventFinish);
    }
}
