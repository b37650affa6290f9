/*
 * Builds the end-of-race results dialog and switches its panels according to how the race
 * finished. It fills the race, friend and cup-standing lists from score data, highlights the local
 * user's row and stripes the rest. For time attack, CheckPlayerTourResults compares the session
 * lap with the stored scores and records a result type in resultType. SetTimeAttackScore reads
 * that type to push the player's score, fill the reward panel and start the reward animation.
 * ShowResultPanel later shows the scoreboards. Init must run before any time-attack call, because
 * it caches the reward panel component those calls use.
 */
using System.Collections;
using System.Collections.Generic;
using Bellaria.Facebook;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class HighscoreDialog : BaseDialog
    {
        #region Fields
        [Header("Panels")]
        public GameObject ResultPanel;
        public GameObject CupStandingsPanel;
        public GameObject TourProgressPanel;
        public GameObject TimeAttackRewardPanel;
        public GameObject GenericFinishPanel;
        public GameObject TrackTestResultPanel;
        public GameObject MyTracksResultPanel;
        public GameObject ButtonsPanel;

        [Header("UI Item Prefabs")]
        public GameObject HighscoreItemPrefab;
        public GameObject CupStandingPrefab;
        public GameObject TimeAttackScorePrefab;

        [Header("Score Lists")]
        public List HighscoreList;
        public List StandingsList;
        public List FriendScoreList;

        [Header("Buttons")]
        public GameObject ContinueButton;
        public GameObject RetryButton;
        public GameObject NextRaceButton;

        /// <summary>
        /// Shared state between the time-attack methods. CheckPlayerTourResults sets it, and
        /// SetTimeAttackScore, UpdateTourScores and WaitBeforeResults then read it. It therefore
        /// has to be set before SetTimeAttackScore runs.
        /// </summary>
        private Enums.TimeAttackResults resultType;
        /// <summary>
        /// Background tint for the row whose player id matches GameManager.UserId, used in all
        /// three list builders.
        /// </summary>
        private Color playerColor = new Color(0.66f, 0.26f, 0.26f);
        private OfflineResultUI offLineResultElements;
        /// <summary>
        /// Cached by Init. Until then it is null, and SetTimeAttackScore, WaitBeforeResults and
        /// CheckProgression would throw.
        /// </summary>
        private TimeAttackResultUI taResultElements;
        private int oldTier;
        /// <summary>
        /// Reset at the start of each Check method and set to true when the local user's id appears
        /// in the list passed in.
        /// </summary>
        private bool playerResultsFound;
        [HideInInspector]
        public bool UpdateScore;
        #endregion Fields

        #region Properties
        public RewardTier CurrentRewardTier { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Snapshots the current progression on both the time-attack reward panel and the generic
        /// finish panel. It also caches the reward panel component for later calls, so it must run
        /// once before any result is shown.
        /// </summary>
        public void Init()
        {
            taResultElements = TimeAttackRewardPanel.GetComponent<TimeAttackResultUI>();
            taResultElements.CacheCurrentProgression();
            GenericFinishPanel.GetComponent<GenericFinishPanel>().CacheCurrentProgression();
        }

        /// <summary>
        /// Rebuilds the race list from scratch, one prefab row per entry, keeping the incoming
        /// order. Positions therefore start at 1 and follow that order. SetCupStandings later
        /// matches players against these rows, so this has to run first when both lists are built.
        /// </summary>
        public void SetScores(List<BaseHighscore> highscores)
        {
            HighscoreList.ClearAndDestroyListItems();
            // Position takes the counter before it is incremented, so the parity check below sees
            // position + 1. The first row sees 2 (even), so it has no background; the second sees
            // 3, so its background is on.
            var counter = 1;
            foreach (var score in highscores)
            {
                var highScoreItem = Instantiate(HighscoreItemPrefab);
                var scoreItem = highScoreItem.GetComponent<HighscoreItem>();
                scoreItem.Player = score.Player;
                scoreItem.BestLap = score.BestLap;
                
                scoreItem.Total = score.Total;
                scoreItem.NickName = score.Player.Nickname;
                scoreItem.AvatarCode = score.Player.AvatarCode;
                scoreItem.Position = counter;
                counter++;
                scoreItem.NameText.text = scoreItem.NickName;
                scoreItem.PositionText.text = scoreItem.Position.ToString();
                scoreItem.AvatarImage.sprite = AvatarManager.instance.GetPlayerAvatar(scoreItem.AvatarCode,
                    score.Player.FacebookId, 80, scoreItem.PictureCallback);

                // In cup mode the row shows the entry's total race time. In every other mode it
                // shows the best lap, and the two use different format strings.
                if (GameManager.CurrentGameMode == Enums.GameModes.Cup)
                {
                    scoreItem.TimeText.text = GameManager.FloatToTime(scoreItem.Total, "#0:00:00");
                }
                else
                {
                    scoreItem.TimeText.text = GameManager.FloatToTime(scoreItem.BestLap, "#0:00.00");
                }
                if (counter % 2 == 0)
                {
                    scoreItem.gameObject.GetComponent<Image>().enabled = false;
                }
                else
                {
                    scoreItem.gameObject.GetComponent<Image>().enabled = true;
                }
                
                // Runs after the striping, so the local user's row always gets a visible
                // background in playerColor, whatever its parity.
                if (score.Player.Id == GameManager.UserId)
                {
                    scoreItem.gameObject.GetComponent<Image>().enabled = true;
                    scoreItem.gameObject.GetComponent<Image>().color = playerColor;
                }

                HighscoreList.AddItem(scoreItem);
            }
        }

        /// <summary>
        /// Rebuilds the standings list in the incoming order. Each row shows the cumulative cup
        /// points from the entry's Score and, next to them, the points earned in this race. The
        /// race points come from HighscoreList.
        /// </summary>
        public void SetCupStandings(List<CupStandingItem> cupHighscores)
        {
            StandingsList.ClearAndDestroyListItems();
            // Unlike SetScores, this counter starts at 0 and is incremented only after the
            // race-points lookup. The first standings row checks parity with 1 (odd) and gets a
            // background, the opposite of the first race row.
            var counter = 0;
            foreach (var item in cupHighscores)
            {
                var standingScoreItem = Instantiate(CupStandingPrefab);
                var standingItem = standingScoreItem.GetComponent<CupscoreItem>();
                standingItem.AvatarCode = item.Player.AvatarCode;
                standingItem.Position = counter + 1;
                standingItem.Player = item.Player;
                standingItem.NickName = item.Player.Nickname;
                standingItem.Points = item.Score;

                // Race points come from this race's list, which SetScores fills first. A player
                // absent from it keeps the prefab's RacePoints.
                for (var j = 0; j < HighscoreList.Items.Count; j++)
                {
                    // Unity's overloaded equality treats a destroyed object as null, so listed
                    // rows whose objects are already destroyed are skipped rather than read.
                    if (HighscoreList.Items[j].gameObject != null)
                    {
                        if (HighscoreList.Items[j].GetComponent<HighscoreItem>().Player.Id == standingItem.Player.Id)
                        {
                            standingItem.RacePoints = GetRacePoints(HighscoreList.Items[j].GetComponent<HighscoreItem>().Position);
                        }
                    }
                }
                    
                counter++;
                standingItem.Avatar.sprite = AvatarManager.instance.GetPlayerAvatar(standingItem.AvatarCode,
                    standingItem.Player.FacebookId, 80, standingItem.PictureCallback);
                standingItem.NameText.text = standingItem.NickName;
                standingItem.PositionText.text = standingItem.Position.ToString();
                standingItem.RacePointsText.text = "+ " + standingItem.RacePoints;
                standingItem.PointsText.text = standingItem.Points.ToString();

                if (counter % 2 == 0)
                {
                    standingItem.gameObject.GetComponent<Image>().enabled = false;
                }
                else
                {
                    standingItem.gameObject.GetComponent<Image>().enabled = true;
                }

                if (standingItem.Player.Id == GameManager.UserId)
                {
                    standingItem.gameObject.GetComponent<Image>().enabled = true;
                    standingItem.gameObject.GetComponent<Image>().color = playerColor;
                }

                StandingsList.AddItem(standingItem);
            }
        }

        /// <summary>
        /// Builds the friend list the same way SetScores builds the race list, with the same
        /// striping and highlight. Its time column always shows the best lap, even in cup mode.
        /// </summary>
        public void SetFriendScores(List<BaseHighscore> friendScores)
        {
            FriendScoreList.ClearAndDestroyListItems();
            var counter = 1;
            foreach (var score in friendScores)
            {
                var highScoreItem = Instantiate(HighscoreItemPrefab);
                var scoreItem = highScoreItem.GetComponent<HighscoreItem>();
                scoreItem.Player = score.Player;
                scoreItem.BestLap = score.BestLap;
                scoreItem.Total = score.Total;
                scoreItem.NickName = score.Player.Nickname;
                scoreItem.AvatarCode = score.Player.AvatarCode;
                scoreItem.Position = counter;
                counter++;
                scoreItem.NameText.text = scoreItem.NickName;
                scoreItem.PositionText.text = scoreItem.Position.ToString();
                scoreItem.AvatarImage.sprite = AvatarManager.instance.GetPlayerAvatar(scoreItem.AvatarCode,
                    score.Player.FacebookId, 80, scoreItem.PictureCallback);
                scoreItem.TimeText.text = GameManager.FloatToTime(scoreItem.BestLap, "#0:00.00");

                if (counter % 2 == 0)
                {
                    scoreItem.gameObject.GetComponent<Image>().enabled = false;
                }
                else
                {
                    scoreItem.gameObject.GetComponent<Image>().enabled = true;
                }

                if (score.Player.Id == GameManager.UserId)
                {
                    scoreItem.gameObject.GetComponent<Image>().enabled = true;
                    scoreItem.gameObject.GetComponent<Image>().color = playerColor;
                }

                FriendScoreList.AddItem(scoreItem);
            }
        }

        /// <summary>
        /// Applies the result type already stored in resultType. It first lets UpdateTourScores
        /// push the player's score. It then fills the reward panel with the tier the session lap
        /// reaches, next to the player's stored tier for this track, and starts the reward
        /// animation coroutine.
        /// </summary>
        public void SetTimeAttackScore(List<BaseHighscore> highscore, float sessionBestLap, float currentPlayerBestLap,
            int currentPlayerPosition)
        {
            int currentRewardIndex = 0;
            // Looks up the current track's entry by id in OnlineTrackHandler.OnlineTracks. The
            // stored PlayerTier is nullable, so a track with no earned tier passes null through to
            // SetRewardTierValues.
            RewardTier? currentTier = OnlineTrackHandler.OnlineTracks[OnlineTrackHandler.instance.GetTrackIndexWithID(GameManager.CurrentTrackId)].PlayerTier;
            // Runs before the switch. For record and no-improvement results, the player's score is
            // therefore updated before the panel values are set.
            UpdateTourScores();
            switch (resultType)
            {
                case Enums.TimeAttackResults.GlobalRecord:
                    currentRewardIndex = GetCurrentRewardTier(sessionBestLap);
                    taResultElements.SetRewardTierValues((RewardTier)currentRewardIndex, currentTier);
                    taResultElements.SetTierTimes(currentRewardIndex, sessionBestLap);
                    StartCoroutine(WaitBeforeResults(2.3f, false));
                    break;
                case Enums.TimeAttackResults.PersonalRecord:
                    currentRewardIndex = GetCurrentRewardTier(sessionBestLap);
                    taResultElements.SetRewardTierValues((RewardTier)currentRewardIndex, currentTier);
                    taResultElements.SetTierTimes(currentRewardIndex, sessionBestLap);
                    StartCoroutine(WaitBeforeResults(2.3f, false));
                    break;
                // Only this case also sets the no-reward finish values. It is also the only case
                // that passes showSplit true, which hides the reward panel before the animation.
                case Enums.TimeAttackResults.NoImprovement:
                    currentRewardIndex = GetCurrentRewardTier(sessionBestLap);
                    taResultElements.SetRewardTierValues((RewardTier)currentRewardIndex, currentTier);
                    taResultElements.SetNoRewardsFinishValues();
                    taResultElements.SetTierTimes(currentRewardIndex, sessionBestLap);
                    StartCoroutine(WaitBeforeResults(2.3f, true));
                    break;
                // Unlike the other cases, this one skips SetRewardTierValues. Only the no-reward
                // values and the tier times are filled.
                case Enums.TimeAttackResults.NoScoresError:
                    currentRewardIndex = GetCurrentRewardTier(sessionBestLap);
                    taResultElements.SetNoRewardsFinishValues();
                    taResultElements.SetTierTimes(currentRewardIndex, sessionBestLap);
                    StartCoroutine(WaitBeforeResults(2.3f, false));
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Decides whether the finish panel should go on to the cup standings. That is the case
        /// when the user's listed Total is slower than sessionTime, or when the user is not in the
        /// list at all. For example, a listed Total of 312.4 and a sessionTime of 305.0 gives true.
        /// A sessionTime of 320.0 gives false.
        /// </summary>
        public void CheckPlayerCupResults(List<BaseHighscore> cupHighscores, float sessionTime)
        {
            bool goToCupStandings = false;
            playerResultsFound = false;

            string playerID = GameManager.UserId;
            for (int i = 0; i < cupHighscores.Count; i++)
            {
                if (cupHighscores[i].Player.Id == playerID)
                {
                    playerResultsFound = true;
                    // If the user's id appears more than once, any single slower entry is enough
                    // to set the flag.
                    if (sessionTime < cupHighscores[i].Total)
                    {
                        goToCupStandings = true;
                    }
                }
            }

            if (!playerResultsFound)
            {
                goToCupStandings = true;
            }

            GenericFinishPanel.GetComponent<GenericFinishPanel>().SetCupPosition(cupHighscores, sessionTime, goToCupStandings);
        }

        public void CheckPlayerEventResults(int currentSessionPosition)
        {
            GenericFinishPanel.GetComponent<GenericFinishPanel>().SetEventPosition(currentSessionPosition);
        }

        /// <summary>
        /// Classifies the session lap against the stored scores and then calls SetTimeAttackScore.
        /// When the backend flag is off, the result is always NoScoresError. Otherwise the tree
        /// below decides. For example, with a target time of 60, a top entry of 58.0 and a stored
        /// best of 59.5, a session of 57.2 is a GlobalRecord. A session of 58.5 is a
        /// PersonalRecord, placed by CalculateNewPosition.
        /// </summary>
        public void CheckPlayerTourResults(List<BaseHighscore> highscore, float sessionBestLap, float currentPlayerBestLap, int currentPlayerPosition)
        {
            playerResultsFound = false;
            string playerID = GameManager.UserId;
            for (int i = 0; i < highscore.Count; i++)
            {
                if (highscore[i].Player.Id == playerID)
                {
                    playerResultsFound = true;
                }
            }

            if (GameManagerBackendHandler.FindHighScores)
            {
                if (highscore.Count > 0)
                {
                    // A stored best of 0 means the player has no recorded lap. In that case only a
                    // player missing from the list is classified. If the player is listed, no
                    // result type is set and SetTimeAttackScore is not called.
                    if (currentPlayerBestLap != 0f)
                    {
                        if (sessionBestLap < currentPlayerBestLap)
                        {
                            // The first entry is taken as the record to beat. A global record must
                            // beat both that lap and the track's target time; otherwise the
                            // improvement counts as personal.
                            if (sessionBestLap < highscore[0].BestLap && sessionBestLap < GameManager.selectedTrackTargetTime)
                            {
                                resultType = Enums.TimeAttackResults.GlobalRecord;
                                SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, 1);
                            }
                            else
                            {
                                resultType = Enums.TimeAttackResults.PersonalRecord;
                                currentPlayerPosition = CalculateNewPosition(highscore, sessionBestLap);
                                SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, currentPlayerPosition);
                            }
                        }
                        else
                        {
                            resultType = Enums.TimeAttackResults.NoImprovement;
                            SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, currentPlayerPosition);
                        }
                    }
                    else if (!playerResultsFound)
                    {
                        if (sessionBestLap < highscore[0].BestLap)
                        {
                            resultType = Enums.TimeAttackResults.GlobalRecord;
                            SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, 1);
                        }
                        else
                        {
                            resultType = Enums.TimeAttackResults.PersonalRecord;
                            currentPlayerPosition = CalculateNewPosition(highscore, sessionBestLap);
                            SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, currentPlayerPosition);
                        }
                    }
                }
                else
                {
                    // With no stored scores, beating the target time alone makes the lap a global
                    // record. The session lap is then passed as the player's best.
                    if (sessionBestLap < GameManager.selectedTrackTargetTime)
                    {
                        resultType = Enums.TimeAttackResults.GlobalRecord;
                        SetTimeAttackScore(highscore, sessionBestLap, sessionBestLap, 1);
                    }
                    else
                    {
                        resultType = Enums.TimeAttackResults.PersonalRecord;
                        SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, currentPlayerPosition);
                    }
                }
            }
            else
            {
                resultType = Enums.TimeAttackResults.NoScoresError;
                SetTimeAttackScore(highscore, sessionBestLap, currentPlayerBestLap, currentPlayerPosition);
            }
        }

        /// <summary>
        /// Shows or hides every row of the race list at once. The friend and standings lists are
        /// left unchanged.
        /// </summary>
        public void ToggleScoreTextFields(bool toggle)
        {
            if (toggle)
            {
                for (int i = 0; i < HighscoreList.Items.Count; i++)
                {
                    HighscoreList.Items[i].gameObject.SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < HighscoreList.Items.Count; i++)
                {
                    HighscoreList.Items[i].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Awards race points as 11 minus the finishing position, with position 1 giving 10.
        /// Position 4 gives 7 and position 10 gives 1. Positions past 11 give negative values.
        /// </summary>
        private int GetRacePoints(int position)
        {
            int score = 0;
            if (position == 1)
            {
                score = 10;
            }
            else
            {
                score = 10 - position + 1;
            }
            return score;
        }
        /// <summary>
        /// Gives the rank the session lap would take. It starts at 1 and adds one for each entry
        /// whose best lap is strictly faster, so ties do not push the player down. For laps of 50,
        /// 52 and 55, a session of 53 gives position 3.
        /// </summary>
        private int CalculateNewPosition(List<BaseHighscore> highscores, float sessionBest)
        {
            int position = 1;
            for (int i = 0; i < highscores.Count; i++)
            {
                if (highscores[i].BestLap < sessionBest)
                {
                    position++;
                }
            }

            return position;
        }

        /// <summary>
        /// Appends the gap between row `iteration` and the leader of GameManager.RaceHighScore to
        /// the scene object named TimeDifferenceField. The text accumulates over repeated calls,
        /// while the colour reflects only the last call.
        /// </summary>
        private static void ShowTimeDifferences(int iteration)
        {
            var tdTextField = GameObject.Find("TimeDifferenceField").GetComponent<Text>();
            // Multiplying by -1 turns leader minus row into row minus leader. With a leader at
            // 100.0 and the row at 103.5, the gap is +3.5.
            var timeDiff = (GameManager.RaceHighScore[0].TotalRaceTime -
                            GameManager.RaceHighScore[iteration].TotalRaceTime)*-1;

            // The sign flips back to leader minus row only when the gap exceeds the row's own
            // total time. For example, a row total of 2.0 against a leader at 10.0 gives 8.0 >
            // 2.0, so the gap becomes -8.0.
            if (timeDiff > GameManager.RaceHighScore[iteration].TotalRaceTime)
            {
                timeDiff = (GameManager.RaceHighScore[0].TotalRaceTime -
                            GameManager.RaceHighScore[iteration].TotalRaceTime);
            }

            // A zero gap appends only a line break. It adds no sign and leaves the colour
            // unchanged.
            if (timeDiff == 0)
            {
                tdTextField.text += "\n";
            }
            else if (timeDiff < 0)
            {
                // Gaps under 60 seconds use the short format. Longer ones use the format with
                // minutes. In both cases the absolute value is shown after an explicit sign.
                if (Mathf.Abs(timeDiff) < 60)
                {
                    tdTextField.text += " -" + GameManager.FloatToTime(Mathf.Abs(timeDiff), "00.00") + "\n";
                    tdTextField.color = Color.green;
                }
                else
                {
                    tdTextField.text += " -" + GameManager.FloatToTime(Mathf.Abs(timeDiff), "#0:00.00") + "\n";
                    tdTextField.color = Color.green;
                }
            }
            else if (timeDiff > 0)
            {
                if (Mathf.Abs(timeDiff) < 60)
                {
                    tdTextField.text += " +" + GameManager.FloatToTime(timeDiff, "00.00") + "\n";
                    tdTextField.color = Color.red;
                }
                else
                {
                    tdTextField.text += " +" + GameManager.FloatToTime(timeDiff, "#0:00.00") + "\n";
                    tdTextField.color = Color.red;
                }
            }
        }

        /// <summary>
        /// All the visible work happens before the first yield: hiding the reward panel when
        /// requested, setting the record notifier, and starting the animation and effects. The two
        /// waits only delay the end of the coroutine by time + 2 seconds, which is 4.3 seconds with
        /// the callers here.
        /// </summary>
        private IEnumerator WaitBeforeResults(float time, bool showSplit)
        {
            if (showSplit)
            {
                taResultElements.RewardPanel.gameObject.SetActive(false);
            }

            taResultElements.SetNewRecordNotifier(resultType);

            InGameUIManager.instance.AnimationHandler.AnimateRewardScreen();
            FXHandler.instance.PlayRewardFX();
            yield return new WaitForSeconds(time);
            
            yield return new WaitForSeconds(2f);
        }

        /// <summary>
        /// Switches the dialog to the panel set for the given finish type. The scoreboard cases
        /// rebuild lists from GameManager's current scores, so those scores must be updated before
        /// the call.
        /// </summary>
        public void ShowResultPanel(Enums.FinishedRaceType raceType)
        {
            switch (raceType)
            {
                case Enums.FinishedRaceType.TimeAttackRewards:
                    Debug.Log("Name: " + name);
                    ResultPanel.SetActive(false);
                    TimeAttackRewardPanel.SetActive(true);
                    break;
                case Enums.FinishedRaceType.TimeAttackScoreboards:
                    TimeAttackRewardPanel.SetActive(false);
                    // Without backend scores, the player's score is pushed into GameManager here,
                    // before the list is built from GameManager.HighScores. The time-attack path
                    // would not have done it, because NoScoresError skips UpdateTourScores.
                    if(!GameManagerBackendHandler.FindHighScores) GameManager.instance.UpdateAndSetPlayerScore();
                    SetScores(GameManager.HighScores);
                    ResultPanel.GetComponent<ResultPanelUI>().Init(false);
                    ResultPanel.SetActive(true);
                    TourProgressPanel.SetActive(true);
                    CheckPlayListProgression();
                    ButtonsPanel.SetActive(true);
                    break;
                case Enums.FinishedRaceType.CupFinish:
                    GenericFinishPanel.SetActive(true);
                    break;
                case Enums.FinishedRaceType.CupScoreboards:
                    GenericFinishPanel.SetActive(false);
                    // Both lists clear before they build, so a repeat call rebuilds them. The race
                    // list comes first, since the standings read race points from it.
                    SetScores(GameManager.HighScores);
                    SetCupStandings(GameManager.CupStandingScores);
                    ResultPanel.GetComponent<ResultPanelUI>().Init(true);
                    ResultPanel.SetActive(true);    
                    CupStandingsPanel.SetActive(true);
                    CheckPlayListProgression();
                    ButtonsPanel.SetActive(true);
                    break;
                case Enums.FinishedRaceType.EventFinish:
                    GenericFinishPanel.SetActive(true);
                    break;
                case Enums.FinishedRaceType.TrackSend:
                    TrackTestResultPanel.SetActive(true);
                    TrackTestResultPanel.GetComponent<TrackEditorResultUI>().SetTrackTestResults();
                    break;
                case Enums.FinishedRaceType.MyTracks:
                    if (!GameManagerBackendHandler.FindHighScores) GameManager.instance.UpdateAndSetPlayerScore();
                    SetScores(GameManager.HighScores);
                    ResultPanel.GetComponent<ResultPanelUI>().Init(false);
                    ResultPanel.SetActive(true);
                    MyTracksResultPanel.SetActive(true);
                    // The result panel shows the race's best lap alongside the player's best lap
                    // from GameManager.
                    MyTracksResultPanel.GetComponent<MyTracksResultUI>().SetPlayerScores(GameManager.RaceBestLap, GameManager.CurrentPlayerBestLap);
                    ButtonsPanel.SetActive(true);
                    break;
				// Hides the reward panel and hands off to the level-up dialog. No scoreboard is
				// built in this case.
				case Enums.FinishedRaceType.LevelUp:
                    TimeAttackRewardPanel.SetActive(false);
					UIDialogManager.instance.ToggleLevelUp();
					break;
                // The tutorial uses the generic finish panel, with its tutorial finish state set
                // after the panel is activated.
                case Enums.FinishedRaceType.TutorialRace:
                    GenericFinishPanel.SetActive(true);
                    GenericFinishPanel.GetComponent<GenericFinishPanel>().SetTutorialFinish();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Pushes the player's score for the record and no-improvement results only. NoScoresError,
        /// like any other value, leaves the stored score unchanged.
        /// </summary>
        private void UpdateTourScores()
        {
            switch (resultType)
            {
                case Enums.TimeAttackResults.GlobalRecord:
                    GameManager.instance.UpdateAndSetPlayerScore();
                    break;
                case Enums.TimeAttackResults.PersonalRecord:
                    GameManager.instance.UpdateAndSetPlayerScore();
                    break;
                case Enums.TimeAttackResults.NoImprovement:
                    GameManager.instance.UpdateAndSetPlayerScore();
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Leaves the reward screen: it stops all effects, hides the continue button and record
        /// blink, then shows the time-attack scoreboards. It relies on Init having cached the
        /// reward panel.
        /// </summary>
        public void CheckProgression()
        {
            FXHandler.instance.StopAllSystems();

            ContinueButton.SetActive(false);
            taResultElements.SetRecordBlinkActive(false);

            ContinueToScoreBoards(Enums.FinishedRaceType.TimeAttackScoreboards);
        }
        
        public void ContinueToScoreBoards(Enums.FinishedRaceType raceType)
        {
            ShowResultPanel(raceType);
        }

        public void CheckPlayListProgression()
        {
            if (GameManager.CurrentGameMode == Enums.GameModes.Cup)
            {
                var nextRace = CupManager.instance.GetCurrentRace() + 1;
                if (nextRace >= CupManager.instance.GetCupMapCount())
                {
                }
            }

            if (GameManager.CurrentGameMode != Enums.GameModes.Cup)
            {
                var nextTrack = OnlineTrackHandler.instance.GetTrackIndexWithID(GameManager.CurrentTrackId) + 1;
                if (nextTrack >= OnlineTrackHandler.NumOfTracks)
                {
                }
            }
        }
        
        /// <summary>
        /// Returns the index of the first multiplier in Constants.SingleRaceLapCheckDifference for
        /// which the session lap beats target time × multiplier. The caller casts that index to
        /// RewardTier.
        /// </summary>
        private int GetCurrentRewardTier(float sessionBest)
        {
            int rewardTier = 0;
            float targetTime = GameManager.selectedTrackTargetTime;

            // A session best of 0 means no lap was recorded, so the method returns tier 0 without
            // checking the thresholds.
            if (sessionBest != 0)
            {
                for (var i = 0; i < Constants.SingleRaceLapCheckDifference.Length; i++)
                {
                    if (sessionBest < (targetTime * Constants.SingleRaceLapCheckDifference[i]))
                    {
                        rewardTier = i;
                        break;
                    }
                    // When no threshold is beaten, the increment runs on every pass, so the result
                    // equals the array length. For example, with multipliers 1.0 and 1.1 and a
                    // target of 60, a lap of 63 beats 66 at index 1 and returns 1, while a lap of
                    // 70 returns 2.
                    rewardTier++;
                }
            }

            return rewardTier;
        }
        #endregion Methods
    }
}
