/*
 * Drives the in-race HUD. InitHud caches the resting positions and colours of the lap feedback
 * image, split text and best-lap text, then switches on the panels for the game mode, and the race
 * loop pushes times through the Update methods. Lap results play DOTween sequences that end in
 * ResetHUDEffects, which restores the cached values, so InitHud has to run before any feedback
 * tween. In Event mode a mini scoreboard is drawn from ScoreboardItem rows held in
 * _eventSessionMiniScoreBoard, and these rows are replaced by the server reply after each best lap
 * is posted through RefreshEventSessionScores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class InGameHUD : MonoBehaviour
    {
        [Header("HUD Panels")]
        public GameObject TimeAttackHud;
        public GameObject CupHud;
        public GameObject EventHud;
        public GameObject PausePanel;
        public GameObject EventPausePanel;
        public GameObject LapBoard;

        [Header("HUD Elements")]
        public List<HighscoreItem> EventMiniScoreItemList;
        public SpeedoMeter SpeedOMeter;
        public Image LapFeedbackImage;
        public Sprite WorldRecordSprite;
        public Sprite PersonalBestSprite;

        [Header("Text Fields")]
        public Text BestLapTime;
        public Text CurrentLapTime;
        public Text TotalRaceTime;
        public Text LastLapTime;
        public Text LapTimeDifference;
        public Text LapCounter;
        public Text EventPosCounter;
        public Text EventTimeCounter;
        public Text SplitTime;

        [Header("Buttons")]
        public GameObject LeftArrow;
        public GameObject RightArrow;

        /// <summary>
        /// Last reply from the event score post; the callback reads only its PlayerPosition.
        /// </summary>
        private PostEventScoreResult _eventSessionScoreResults;
        /// <summary>
        /// Rows drawn by UpdateEventHudScoreboard. They are set by InitEventHudScoreboard and
        /// replaced after each successful score post, and they must be set before
        /// UpdateEventHudScoreboard runs.
        /// </summary>
        private List<ScoreboardItem> _eventSessionMiniScoreBoard;

        /// <summary>
        /// Resting values read in InitHud. ResetHUDEffects writes back the first three, and the
        /// best-lap colour tween fades back to the last one.
        /// </summary>
        private Vector2 origFeedbackImagePos;
        private Vector2 origSplitPos;
        private Color origSplitColor;
        private Color oldBestLapColor;

        public void InitHud(Enums.GameModes paramMode)
        {
            origFeedbackImagePos = LapFeedbackImage.rectTransform.anchoredPosition;
            origSplitPos = SplitTime.rectTransform.anchoredPosition;
            origSplitColor = SplitTime.color;
            oldBestLapColor = BestLapTime.color;

            // Panels are only switched on, never off, so calling this again with another mode adds
            // to the panels already shown. Event mode shows no LapBoard, the Tutorial shows only
            // the LapBoard, and a mode not listed here shows nothing.
            switch (paramMode)
            {
                case Enums.GameModes.MyTracks:
                    LapBoard.SetActive(true);
                    TimeAttackHud.SetActive(true);
                    break;
                case Enums.GameModes.Cup:
                    CupHud.SetActive(true);
                    LapBoard.SetActive(true);
                    break;

                case Enums.GameModes.Tour:
                    TimeAttackHud.SetActive(true);
                    LapBoard.SetActive(true);
                    break;

                case Enums.GameModes.TrackSend:
                    TimeAttackHud.SetActive(true);
                    LapBoard.SetActive(true);
                    break;

                case Enums.GameModes.Event:
                    EventHud.SetActive(true);
                    TimeAttackHud.SetActive(true);

                    break;

                case Enums.GameModes.Tutorial:
                    LapBoard.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Keeps the list and, if a row's player Id matches GameManager.UserId, draws the board
        /// with that row's Position. If no row matches, nothing is drawn yet.
        /// </summary>
        public void InitEventHudScoreboard(List<ScoreboardItem> miniscoreboard)
        {
            _eventSessionMiniScoreBoard = miniscoreboard;
            var playerItem = miniscoreboard.Where(x => x.Highscore.Player.Id == GameManager.UserId).FirstOrDefault();

            if (playerItem != null)
            {
                UpdateEventHudScoreboard(playerItem.Position);
            }
        }

        /// <summary>
        /// Event mode uses its own pause panel; every other mode uses PausePanel.
        /// </summary>
        public void TogglePause(bool open)
        {
            if (GameManager.CurrentGameMode != Enums.GameModes.Event)
            {
                PausePanel.SetActive(open);
            }
            else
            {
                EventPausePanel.SetActive(open);
            }
        }

        public void UpdateBestLapTime(float bestLap)
        {
            BestLapTime.text = GameManager.FloatToTime(bestLap, "00'00'00");
        }

        public void UpdateLastLapTime(float lastLap)
        {
            LastLapTime.text = GameManager.FloatToTime(lastLap, "00'00'00");
        }

        /// <summary>
        /// Shows the time left in the event session, clamped at zero: a 300 s session after 310 s
        /// of driving shows 0, not a negative time.
        /// </summary>
        public void UpdateEventCounter(float totalTime)
        {
            var timeLeft = EventManager.ActiveEvent.SessionLengthSeconds - totalTime;
            if (timeLeft < 0)
            {
                timeLeft = 0;
            }
            EventTimeCounter.text = GameManager.FloatToTime(timeLeft, "0:00");
        }

        /// <summary>
        /// Times under 60 s use the shorter pattern, so 59.9 takes the short one and 60.0 the long
        /// one.
        /// </summary>
        public void UpdateCurrentLapTime(float lapTime)
        {
            if (lapTime < 60)
            {
                CurrentLapTime.text = GameManager.FloatToTime(lapTime, "00'00");
            }
            else
            {
                CurrentLapTime.text = GameManager.FloatToTime(lapTime, "00'00'00");
            }
        }

        public void UpdateTotalTime(float paramTotal)
        {
            if (paramTotal < 60)
            {
                TotalRaceTime.text = GameManager.FloatToTime(paramTotal, "00'00");
            }
            else
            {
                TotalRaceTime.text = GameManager.FloatToTime(paramTotal, "00'00'00");
            }
        }

        /// <summary>
        /// A negative difference means faster and is shown green with a minus sign; a positive one
        /// is red with a plus. A difference of 60 s or more switches to the minutes pattern. A
        /// difference of exactly zero leaves the previous text and colour in place.
        /// </summary>
        public void UpdateLapTimeDifference(float timeDifference)
        {
            if (timeDifference < 0)
            {
                if (Mathf.Abs(timeDifference) < 60)
                {
                    LapTimeDifference.text = "-" + GameManager.FloatToTime(Mathf.Abs(timeDifference), "split");
                    LapTimeDifference.color = Color.green;
                }
                else
                {
                    LapTimeDifference.text = "-" + GameManager.FloatToTime(Mathf.Abs(timeDifference), "0:00.00");
                    LapTimeDifference.color = Color.green;
                }
            }
            else if (timeDifference > 0)
            {
                if (Mathf.Abs(timeDifference) < 60)
                {
                    LapTimeDifference.text = "+" + GameManager.FloatToTime(timeDifference, "split");
                    LapTimeDifference.color = Color.red;
                }
                else
                {
                    LapTimeDifference.text = "+" + GameManager.FloatToTime(timeDifference, "0:00.00");
                    LapTimeDifference.color = Color.red;
                }
            }
        }

        /// <summary>
        /// A personal best or league record slides in its sprite and flashes the best-lap text;
        /// otherwise the split is shown with a plus sign. timeDifference is read only on the path
        /// that did not improve.
        /// </summary>
        public void ShowLapFeedback(float timeDifference, bool improved, bool leagueRecord)
        {
            if (improved)
            {
                if (leagueRecord)
                {
                    LapFeedbackImage.sprite = WorldRecordSprite;
                    TweenRecordFeedback();
                }
                else
                {
                    LapFeedbackImage.sprite = PersonalBestSprite;
                    TweenRecordFeedback();
                }
            }
            else
            {
                SplitTime.text = "+" + GameManager.FloatToTime(timeDifference, "split");
                TweenSplit();
            }
        }

        /// <summary>
        /// lap is zero-based, so lap 0 of a 3-lap race reads 1/3. Event mode leaves the counter
        /// untouched.
        /// </summary>
        public void UpdateLapCounter(int lap)
        {
            if (GameManager.CurrentGameMode != Enums.GameModes.Event)
            {
                LapCounter.text = (lap + 1) + "/" + GameManager.LapsInRace;
            }
        }

        /// <summary>
        /// Fills as many item widgets as both lists have rows for, resetting each to white. The
        /// local player's row is coloured green and gets playerPos. If the player is not among the
        /// rows, playerItemIndex stays 0 and the renumbering below anchors playerPos on the first
        /// row.
        /// </summary>
        public void UpdateEventHudScoreboard(int playerPos)
        {
            var playerItemIndex = 0;
            var loopMax = Mathf.Min(EventMiniScoreItemList.Count, _eventSessionMiniScoreBoard.Count);

            for (int i = 0; i < loopMax; i++)
            {
                EventMiniScoreItemList[i].TimeText.color = Color.white;
                EventMiniScoreItemList[i].NameText.color = Color.white;
                EventMiniScoreItemList[i].PositionText.color = Color.white;
                EventMiniScoreItemList[i].Player = _eventSessionMiniScoreBoard[i].Highscore.Player;
                EventMiniScoreItemList[i].BestLap = _eventSessionMiniScoreBoard[i].Highscore.BestLap;
                EventMiniScoreItemList[i].AvatarCode = _eventSessionMiniScoreBoard[i].Highscore.Player.AvatarCode;
                EventMiniScoreItemList[i].Position = _eventSessionMiniScoreBoard[i].Position;
                if (EventMiniScoreItemList[i].Player.Id == GameManager.UserId)
                {
                    playerItemIndex = i;
                    EventMiniScoreItemList[i].Position = playerPos;

                    EventMiniScoreItemList[i].TimeText.color = Color.green;
                    EventMiniScoreItemList[i].NameText.color = Color.green;
                    EventMiniScoreItemList[i].PositionText.color = Color.green;
                }

                EventMiniScoreItemList[i].TimeText.text = GameManager.FloatToTime(EventMiniScoreItemList[i].BestLap, "#0:00.00");
                EventMiniScoreItemList[i].NameText.text = EventMiniScoreItemList[i].Player.Nickname;
                EventMiniScoreItemList[i].PositionText.text = EventMiniScoreItemList[i].Position.ToString();
            }

            // Afterwards the Position values are renumbered so the player's row holds playerPos;
            // playerPos 7 on the second row gives 6, 7, 8. The texts written above are left
            // unchanged.
            SetEventHighscorePositions(playerPos, playerItemIndex);
            ToggleEventScoreboardItems(true);
        }

        /// <summary>
        /// Gives consecutive positions to every item, including any beyond the filled rows,
        /// counting up from referencePosition minus playerItemIndex.
        /// </summary>
        private void SetEventHighscorePositions(int referencePosition, int playerItemIndex)
        {
            referencePosition -= playerItemIndex;
            for (int i = 0; i < EventMiniScoreItemList.Count; i++)
            {
                EventMiniScoreItemList[i].Position = referencePosition;
                referencePosition++;
            }
        }

        /// <summary>
        /// Walks the items from the start and switches on the inactive ones, stopping at the first
        /// item that is already active; items after it are not touched.
        /// </summary>
        private void ToggleEventScoreboardItems(bool open)
        {
            for (int i = 0; i < EventMiniScoreItemList.Count; i++)
            {
                if (!EventMiniScoreItemList[i].gameObject.activeSelf)
                {
                    EventMiniScoreItemList[i].gameObject.SetActive(open);
                }
                else
                {
                    break;
                }
            }
        }

        public void HideControls()
        {
            LeftArrow.SetActive(false);
            RightArrow.SetActive(false);
        }

        public void ShowControls()
        {
            LeftArrow.SetActive(true);
            RightArrow.SetActive(true);
        }

        /// <summary>
        /// Slides the feedback image to x -10 over 0.2 s, then to 10 over 1.2 s, then to 320 over
        /// 0.2 s, and resets it on completion. DOComplete first jumps any running tween on the
        /// best-lap text to its end, so the new green flash starts from a finished state and fades
        /// back to the cached colour after 3 s.
        /// </summary>
        void TweenRecordFeedback()
        {
            Sequence seq = DOTween.Sequence();
            seq.Append(LapFeedbackImage.rectTransform.DOAnchorPosX(-10, .2f))
                .Append(LapFeedbackImage.rectTransform.DOAnchorPosX(10, 1.2f))
                .Append(LapFeedbackImage.rectTransform.DOAnchorPosX(320, .2f))
                .OnComplete(ResetHUDEffects);

            BestLapTime.DOComplete();
            BestLapTime.color = Color.green;
            BestLapTime.DOColor(oldBestLapColor, .2f).SetDelay(3f);
        }

        /// <summary>
        /// Activates the split text and animates its alpha from full. It then flashes white,
        /// returns to its cached colour, waits 2 s and fades out, and on completion ResetHUDEffects
        /// hides it again.
        /// </summary>
        void TweenSplit()
        {
            SplitTime.gameObject.SetActive(true);
            Sequence seq = DOTween.Sequence();
            seq.Append(SplitTime.DOFade(1f, .1f).From())
                .Append(SplitTime.DOColor(Color.white, .2f))
                .Append(SplitTime.DOColor(origSplitColor, .2f))
                .Append(SplitTime.DOFade(0f, .1f).SetDelay(2f))
                .OnComplete(ResetHUDEffects);
        }

        void ResetHUDEffects()
        {
            LapFeedbackImage.rectTransform.anchoredPosition = origFeedbackImagePos;

            SplitTime.rectTransform.anchoredPosition = origSplitPos;
            SplitTime.color = origSplitColor;
            SplitTime.gameObject.SetActive(false);
        }

        /// <summary>
        /// Posts the best lap for the active event's map, event and pool, with its vehicle data;
        /// the reply arrives in RefreshSessionScoreCallBack.
        /// </summary>
        public void RefreshEventSessionScores(float bestLap)
        {
            RaceCentralClient.HighscoreApi.SendEventScore(EventManager.ActiveEvent.MapPreview.MapData.Id, EventManager.ActiveEvent.EventId, EventManager.ActiveEvent.EventPoolId, bestLap, EventManager.ActiveEvent.VehicleData, RefreshSessionScoreCallBack);
        }

        /// <summary>
        /// On success, the reply's mini scoreboard replaces the stored rows before the board is
        /// redrawn. The player's position and highscore id are stored in EventManager before
        /// SendGhost is called. On failure only a log line is written, and the board keeps its
        /// previous rows.
        /// </summary>
        public void RefreshSessionScoreCallBack(Bellaria.Azure.Result<PostEventScoreResult> response)
        {
            if (response.Success)
            {
                Debug.Log("EventScore Send Success!");
                _eventSessionScoreResults = response.Data;
                _eventSessionMiniScoreBoard = response.Data.MiniScoreboard;
                EventManager.CurrentPlayerEventSessionPosition = response.Data.PlayerPosition;
                UpdateEventHudScoreboard(_eventSessionScoreResults.PlayerPosition);
                EventManager.CurrentPlayerEventSessionBestLapId = response.Data.HighscoreId;
                EventManager.Instance.SendGhost();
            }
            else
            {
                Debug.Log("EventScore Send Fail! " + response.Error);
            }
        }
    }
}
