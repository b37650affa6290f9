/*
 * Builds and shows the leaderboard rows for four tabs: cup race times, cup standings, global
 * scores and friend scores. SwitchLeaderboard sets currentTab, shows one list and points the
 * scroll view at it. CheckForScores then asks GetNewLeaderBoardScores for data only when that tab
 * has no results yet. SetScores and SetCupStandings fill a list only if its tab is still current,
 * mark it found, and otherwise re-check the current tab. The four found flags are the shared state
 * that stops repeated requests, and Init, DeleteListScores and ResetScoreFoundFlags clear them so
 * data is fetched again.
 */
using RaceCentral.Azure.Models;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace RaceCentral.UI
{
    public class LeaderboardDialog : BaseDialog
    {

        /// <summary>
        /// Used to hide the Facebook button once friend data is ready, and to reopen the cup race
        /// tab after a partial delete.
        /// </summary>
        public RaceMenu RaceMenuUI;
        public GameObject LeaderboardItemPrefab;
        public GameObject CupStandingItemPrefab;
        /// <summary>
        /// A single row kept outside the lists that shows the local player's own result;
        /// SetPlayerScore fills it and the cup tabs hide it.
        /// </summary>
        public GameObject PlayerItem;

        /// <summary>
        /// The four lists, one per tab; SwitchLeaderboard keeps only the one for currentTab active.
        /// </summary>
        [Header("Score Lists")]
        public List CupStandingsList;
        public List CupRaceList;
        public List GlobalScoreList;
        public List FriendScoreList;
        /// <summary>
        /// Each flag turns true when results for its tab arrive while that tab is current;
        /// CheckForScores requests data only while the current tab's flag is false.
        /// </summary>
        private bool _cupStandingScoresFound;
        private bool _cupRaceScoresFound;
        private bool _globalScoresFound;
        private bool _friendScoresFound;
        public List<bool> ListScoresFound = new List<bool>();
        public ScrollRect LeaderboardScrollRect;
        /// <summary>
        /// The local player's row in the global list, set while that list is built and cleared
        /// after the view has been centred on it.
        /// </summary>
        private RectTransform snapTarget;
        public RectTransform ScrollPanelRect;
        /// <summary>
        /// Only results for this tab are drawn; SwitchLeaderboard sets it.
        /// </summary>
        public RaceMenu.TabTypes currentTab;
        private RaceMenu.TabTypes clickedTab;

        /// <summary>
        /// Rows alternate between these two backgrounds; the third colour marks the local player's
        /// row.
        /// </summary>
        private Color secondaryColor = new Color(0.50f, 0.69f, 0.41f);
        private Color primaryColor = new Color(0.19f, 0.37f, 0.37f);
        private Color userItemColor = new Color(0.66f, 0.26f, 0.26f);

        public enum Tabs
        {
            CupRaceList,
            CupTotalList,
            GlobalScoreList
        };

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps the static event from calling into
        /// a dialog that is inactive or destroyed.
        /// </summary>
        void OnEnable()
        {
            Bellaria.Facebook.FacebookUtil.OnFriendsReady += FacebookReady;
        }

        void OnDisable()
        {
            Bellaria.Facebook.FacebookUtil.OnFriendsReady -= FacebookReady;
        }

        /// <summary>
        /// Runs when friend data becomes available: it requests friend scores and hides the
        /// Facebook button.
        /// </summary>
        private void FacebookReady()
        {
            UIManagerBackendHandler.instance.GetFriendScores(null);
            RaceMenuUI.FacebookButton.SetActive(false);
        }

        void Start()
        {
            ResetScoreFoundList();
        }

        /// <summary>
        /// Empties all four lists and clears every found flag, so the next CheckForScores fetches
        /// again for any tab.
        /// </summary>
        public void Init()
        {
            CupRaceList.ClearAndDestroyListItems();
            GlobalScoreList.ClearAndDestroyListItems();
            FriendScoreList.ClearAndDestroyListItems();
            CupStandingsList.ClearAndDestroyListItems();
            _globalScoresFound = false;
            _cupRaceScoresFound = false;
            _cupStandingScoresFound = false;
            _friendScoresFound = false;
        }

        /// <summary>
        /// Shows PlayerItem only for a found score whose position is above
        /// UIManagerBackendHandler.SCORE_LIMIT, with BestLap as its time. For a position within the
        /// limit, or when no score was found, the row is hidden.
        /// </summary>
        public void SetPlayerScore(bool scoreFound, int playerPosition, BaseHighscore score)
        {
            if (scoreFound)
            {
                if (playerPosition > UIManagerBackendHandler.SCORE_LIMIT)
                {
                    // Reuses the existing PlayerItem instead of instantiating a new row.
                    LeaderboardItem tempLeaderBoardItem = PlayerItem.GetComponent<LeaderboardItem>();
                    tempLeaderBoardItem.AvatarCode = score.Player.AvatarCode;
                    tempLeaderBoardItem.BestLap = score.BestLap;
                    tempLeaderBoardItem.NickName = score.Player.Nickname;
                    tempLeaderBoardItem.LeaguePoints = score.Player.LeaguePoints;

                    tempLeaderBoardItem.AvatarImage.sprite = AvatarManager.instance.GetPlayerAvatar(tempLeaderBoardItem.AvatarCode, score.Player.FacebookId, 80, tempLeaderBoardItem.PictureCallback);
                    tempLeaderBoardItem.PositionText.text = playerPosition.ToString();
                    tempLeaderBoardItem.NameText.text = tempLeaderBoardItem.NickName;
                    tempLeaderBoardItem.Player = score.Player;
                    tempLeaderBoardItem.TimeText.text = GameManager.FloatToTime(tempLeaderBoardItem.BestLap, "#0:00.00");

                    if (!PlayerItem.activeSelf)
                    {
                        PlayerItem.SetActive(true);
                    }
                }
                else
                {
                    PlayerItem.SetActive(false);
                }
            }
            else
            {
                PlayerItem.SetActive(false);
            }
        }

        public void SetEventLeaderScore()
        {

        }

        /// <summary>
        /// Fills the list for scoreTab only while it is still the current tab, numbering rows from
        /// 1 in the order given. Results for any other tab are dropped and the current tab is
        /// re-checked, which requests its data if it is still missing. CupTotalList results are not
        /// drawn here.
        /// </summary>
        public void SetScores(List<BaseHighscore> highscores, RaceMenu.TabTypes scoreTab)
        {
            if (currentTab == scoreTab)
            {
                switch (scoreTab)
                {
                    case RaceMenu.TabTypes.CupRaceList:
                        _cupRaceScoresFound = true;
                        // On the cup race list the separate player row is hidden.
                        if (PlayerItem.activeSelf)
                        {
                            PlayerItem.SetActive(false);
                        }
                        // i is incremented before the colour test, so the first row (position 1, i
                        // now 2) gets secondaryColor, the second (i now 3) gets primaryColor, and
                        // so on.
                        int i = 1;
                        foreach (BaseHighscore highscore in highscores)
                        {

                            LeaderboardItem tempLeaderboardItem = SetLeaderboardItem(highscore, i);
                            i++;
                            // Cup race rows show Total as their time, while the global and friend
                            // lists show BestLap.
                            SetLeaderboardItemTexts(tempLeaderboardItem, SortBy.Total);

                            if(i % 2 == 0)
                            {
                                tempLeaderboardItem.GetComponent<Image>().color = secondaryColor;
                            }else
                            {
                                tempLeaderboardItem.GetComponent<Image>().color = primaryColor;
                            }

                            // The player's row overrides the alternating colour. Cup and friend
                            // lists compare with GameManager.UserId, while the global list
                            // compares with RaceCentralClient.CurrentPlayer.Id.
                            if (tempLeaderboardItem.Player.Id == GameManager.UserId)
                            {
                                tempLeaderboardItem.GetComponent<Image>().color = userItemColor;
                            }
                            CupRaceList.AddItem(tempLeaderboardItem);
                        }
                        break;
                    case RaceMenu.TabTypes.CupTotalList:
                        break;
                    case RaceMenu.TabTypes.GlobalScoreList:
                        _globalScoresFound = true;
                        int j = 1;
                        foreach (BaseHighscore highscore in highscores)
                        {
                            LeaderboardItem tempLeaderboardItem = SetLeaderboardItem(highscore, j);
                            j++;
                            SetLeaderboardItemTexts(tempLeaderboardItem, SortBy.BestLap);

                            if (j % 2 == 0)
                            {
                                tempLeaderboardItem.GetComponent<Image>().color = secondaryColor;
                            }else
                            {
                                tempLeaderboardItem.GetComponent<Image>().color = primaryColor;
                            }

                            if (tempLeaderboardItem.Player.Id == RaceCentralClient.CurrentPlayer.Id)
                            {
                                tempLeaderboardItem.GetComponent<Image>().color = userItemColor;
                                // If several rows match, the last one becomes the snap target.
                                snapTarget = tempLeaderboardItem.GetComponent<RectTransform>();
                            }

                            GlobalScoreList.AddItem(tempLeaderboardItem);
                        }
                        // The view is centred only when the player's row is in this result set;
                        // CenterLeaderboardToPlayer clears snapTarget afterwards.
                        if(snapTarget != null)
                        {
                            CenterLeaderboardToPlayer();
                        }
                        break;
                    case RaceMenu.TabTypes.FriendScoreList:
                        _friendScoresFound = true;
                        int k = 1;
                        foreach (BaseHighscore highscore in highscores)
                        {
                            LeaderboardItem tempLeaderboardItem = SetLeaderboardItem(highscore, k);
                            k++;
                            SetLeaderboardItemTexts(tempLeaderboardItem, SortBy.BestLap);
                            if (k % 2 == 0)
                            {
                                tempLeaderboardItem.GetComponent<Image>().color = secondaryColor;
                            }else
                            {
                                tempLeaderboardItem.GetComponent<Image>().color = primaryColor;
                            }

                            if (tempLeaderboardItem.Player.Id == GameManager.UserId)
                            {
                                tempLeaderboardItem.GetComponent<Image>().color = userItemColor;
                            }
                            FriendScoreList.AddItem(tempLeaderboardItem);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                CheckForScores(currentTab);
            }
        }

        /// <summary>
        /// Builds cup standing rows in the order given, with positions from 1, cup points and
        /// league points. Like SetScores, it drops results for a tab that is no longer current and
        /// re-checks the current one instead.
        /// </summary>
        public void SetCupStandings(List<CupStandingItem> standings, RaceMenu.TabTypes scoreTab)
        {
            if(currentTab == scoreTab)
            {
                _cupStandingScoresFound = true;
                if (PlayerItem.activeSelf)
                {
                    PlayerItem.SetActive(false);
                }
                int i = 1;
                foreach (CupStandingItem standing in standings)
                {
                    GameObject tempStandingsItem = Instantiate(CupStandingItemPrefab);
                    CupscoreItem tempStandingsItemScript = tempStandingsItem.GetComponent<CupscoreItem>();

                    tempStandingsItemScript.Position = i;
                    tempStandingsItemScript.Player = standing.Player;
                    tempStandingsItemScript.AvatarCode = standing.Player.AvatarCode;
                    tempStandingsItemScript.NickName = standing.Player.Nickname;
                    tempStandingsItemScript.Points = standing.Score;
                    tempStandingsItemScript.LeaguePoints = standing.Player.LeaguePoints;
                    i++;

                    tempStandingsItemScript.NameText.text = tempStandingsItemScript.NickName;
                    tempStandingsItemScript.PositionText.text = tempStandingsItemScript.Position.ToString();
                    tempStandingsItemScript.PointsText.text = tempStandingsItemScript.Points.ToString();
                    tempStandingsItemScript.LeaguePointsText.text = tempStandingsItemScript.LeaguePoints.ToString();
                    tempStandingsItemScript.Avatar.sprite = AvatarManager.instance.GetPlayerAvatar(tempStandingsItemScript.AvatarCode, tempStandingsItemScript.Player.FacebookId, 80, tempStandingsItemScript.PictureCallback);
                    tempStandingsItemScript.LeagueIcon.sprite = AvatarManager.instance.GetLeagueIcon(tempStandingsItemScript.LeaguePoints);

                    // i has already been incremented, so, as in SetScores, the first row gets
                    // secondaryColor.
                    if (i % 2 == 0)
                    {
                        tempStandingsItem.GetComponent<Image>().color = secondaryColor;
                    }else
                    {
                        tempStandingsItem.GetComponent<Image>().color = primaryColor;
                    }

                    if (tempStandingsItemScript.Player.Id == GameManager.UserId)
                    {
                        tempStandingsItem.GetComponent<Image>().color = userItemColor;
                    }

                    CupStandingsList.AddItem(tempStandingsItemScript);
                }
            }else
            {
                CheckForScores(currentTab);
            }
        }

        /// <summary>
        /// Destroys the row GameObjects under one list, picked by index into the array below; an
        /// index outside 0 to 3 throws IndexOutOfRangeException. The found flags are left
        /// unchanged.
        /// </summary>
        public void DeletePreviousScores(int paramTabindex)
        {
            print("Delete previous scores!");
            // The tab index follows RaceMenu.TabTypes.
            GameObject listObject = new List[] { CupRaceList, CupStandingsList, GlobalScoreList, FriendScoreList }[paramTabindex].gameObject;
            var tempChildcount = listObject.transform.childCount;
            // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay
            // valid while looping forward over the children.
            for (int i = 0; i < tempChildcount; i++)
            {
                Destroy(listObject.transform.GetChild(i).gameObject);
            }
        }

        public void DeleteAllScores()
        {

        }

        /// <summary>
        /// Activates exactly one of the four lists and makes it the scroll view's content, so
        /// scrolling and CenterLeaderboardToPlayer act on the visible list. A tab outside the four
        /// cases still becomes currentTab but changes no list.
        /// </summary>
        public void SwitchLeaderboard(RaceMenu.TabTypes tab, bool refresh)
        {
            currentTab = tab;
            switch (tab)
            {
                case RaceMenu.TabTypes.CupRaceList:
                    CupStandingsList.gameObject.SetActive(false);
                    CupRaceList.gameObject.SetActive(true);
                    GlobalScoreList.gameObject.SetActive(false);
                    FriendScoreList.gameObject.SetActive(false);
                    LeaderboardScrollRect.content = CupRaceList.gameObject.GetComponent<RectTransform>();
                    break;
                case RaceMenu.TabTypes.CupTotalList:
                    CupStandingsList.gameObject.SetActive(true);
                    CupRaceList.gameObject.SetActive(false);
                    GlobalScoreList.gameObject.SetActive(false);
                    FriendScoreList.gameObject.SetActive(false);
                    LeaderboardScrollRect.content = CupStandingsList.gameObject.GetComponent<RectTransform>();
                    break;
                case RaceMenu.TabTypes.GlobalScoreList:
                        CupStandingsList.gameObject.SetActive(false);
                        CupRaceList.gameObject.SetActive(false);
                        GlobalScoreList.gameObject.SetActive(true);
                        FriendScoreList.gameObject.SetActive(false);
                        LeaderboardScrollRect.content = GlobalScoreList.gameObject.GetComponent<RectTransform>();
                    break;
                case RaceMenu.TabTypes.FriendScoreList:
                        CupStandingsList.gameObject.SetActive(false);
                        CupRaceList.gameObject.SetActive(false);
                        GlobalScoreList.gameObject.SetActive(false);
                        FriendScoreList.gameObject.SetActive(true);
                        LeaderboardScrollRect.content = FriendScoreList.gameObject.GetComponent<RectTransform>();
                    break;
                default:
                    break;
            }

            // With refresh, data is requested only if the new tab has none yet.
            if (refresh)
            {
                CheckForScores(currentTab);
            }
        }

        /// <summary>
        /// deleteAll clears every list and every flag. Otherwise the cup standings are kept along
        /// with their flag and the other three lists are cleared. Then, if standings are loaded and
        /// showing, the view moves to the cup race tab; if not, the current tab is re-checked,
        /// which fetches again for any of the three cleared tabs.
        /// </summary>
        public void DeleteListScores(bool deleteAll)
        {
            if (deleteAll)
            {
                CupRaceList.ClearAndDestroyListItems();
                GlobalScoreList.ClearAndDestroyListItems();
                CupStandingsList.ClearAndDestroyListItems();
                FriendScoreList.ClearAndDestroyListItems();
                ResetScoreFoundFlags();
            }else
            {
                CupRaceList.ClearAndDestroyListItems();
                GlobalScoreList.ClearAndDestroyListItems();
                FriendScoreList.ClearAndDestroyListItems();
                _globalScoresFound = false;
                _cupRaceScoresFound = false;
                _friendScoresFound = false;
                if (_cupStandingScoresFound && currentTab == RaceMenu.TabTypes.CupTotalList)
                {
                    RaceMenuUI.OpenCupRaceTab();
                }else
                {
                    CheckForScores(currentTab);
                }
            }
        }

        /// <summary>
        /// Clears all four flags without touching the lists.
        /// </summary>
        public void ResetScoreFoundFlags()
        {
            _globalScoresFound = false;
            _cupRaceScoresFound = false;
            _friendScoresFound = false;
            _cupStandingScoresFound = false;
        }

        /// <summary>
        /// Instantiates a row from LeaderboardItemPrefab and copies the score's values into it
        /// without setting any UI text; SetLeaderboardItemTexts does that next.
        /// </summary>
        private LeaderboardItem SetLeaderboardItem(BaseHighscore paramHighscore, int paramPosition)
        {
            GameObject tempLeaderboardItem = Instantiate(LeaderboardItemPrefab);
            LeaderboardItem tempLeaderboardItemScript = tempLeaderboardItem.GetComponent<LeaderboardItem>();
                    
            tempLeaderboardItemScript.Player = paramHighscore.Player;
            tempLeaderboardItemScript.BestLap = paramHighscore.BestLap;
            tempLeaderboardItemScript.Total = paramHighscore.Total;
            tempLeaderboardItemScript.NickName = paramHighscore.Player.Nickname;
            tempLeaderboardItemScript.Position = paramPosition;

            tempLeaderboardItemScript.AvatarCode = paramHighscore.Player.AvatarCode;
            tempLeaderboardItemScript.LeaguePoints = paramHighscore.Player.LeaguePoints;

            return tempLeaderboardItemScript;
        }

        /// <summary>
        /// Writes the name, position, league points, avatar and league icon, then the time chosen
        /// by paramSort (BestLap or Total, formatted "#0:00.00"). Any other value leaves TimeText
        /// as it is.
        /// </summary>
        private void SetLeaderboardItemTexts(LeaderboardItem paramLeaderboardItem,SortBy paramSort)
        {
            paramLeaderboardItem.NameText.text = paramLeaderboardItem.NickName;
            paramLeaderboardItem.PositionText.text = paramLeaderboardItem.Position.ToString();
            paramLeaderboardItem.LeaguePointsText.text = paramLeaderboardItem.LeaguePoints.ToString();
            paramLeaderboardItem.AvatarImage.sprite = AvatarManager.instance.GetPlayerAvatar(paramLeaderboardItem.AvatarCode, paramLeaderboardItem.Player.FacebookId, 80, paramLeaderboardItem.PictureCallback);
            paramLeaderboardItem.LeagueIcon.sprite = AvatarManager.instance.GetLeagueIcon(paramLeaderboardItem.LeaguePoints);

            switch (paramSort)
            {
                case SortBy.BestLap:
                    paramLeaderboardItem.TimeText.text = GameManager.FloatToTime(paramLeaderboardItem.BestLap, "#0:00.00");
                    break;
                case SortBy.Total:
                    paramLeaderboardItem.TimeText.text = GameManager.FloatToTime(paramLeaderboardItem.Total, "#0:00.00");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clears only the global and cup race flags, so the cup standing and friend flags keep
        /// their values. Start calls this.
        /// </summary>
        public void ResetScoreFoundList()
        {
            _globalScoresFound = false;
            _cupRaceScoresFound = false;
        }

        /// <summary>
        /// Switches on currentTab and requests that tab's data only if its found flag is false.
        /// </summary>
        private void CheckForScores(RaceMenu.TabTypes tab)
        {
            switch (currentTab)
            {
                case RaceMenu.TabTypes.CupRaceList:
                    if (!_cupRaceScoresFound)
                    {
                        GetNewLeaderBoardScores();
                    } 
                    break;
                case RaceMenu.TabTypes.CupTotalList:
                    if (!_cupStandingScoresFound)
                    {
                        GetNewLeaderBoardScores();
                    }
                    break;
                case RaceMenu.TabTypes.GlobalScoreList:
                    if (!_globalScoresFound)
                    {
                        GetNewLeaderBoardScores();
                    }
                    break;
                case RaceMenu.TabTypes.FriendScoreList:
                    if (!_friendScoresFound)
                    {
                        GetNewLeaderBoardScores();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Requests the current tab's data from the handler for the matching game mode. The cup
        /// tabs request only in Cup mode, and the global and friend tabs in Tour or Event mode. Any
        /// other pairing of tab and mode requests nothing.
        /// </summary>
        public void GetNewLeaderBoardScores()
        {
            print("Getting nre leaderboard scores!");
            switch (currentTab)
            {
                case RaceMenu.TabTypes.CupRaceList:
                    if (GameManager.CurrentGameMode == Enums.GameModes.Cup)
                    {
                        CupBackendHandler.instance.GetCupScores(null);
                    }
                    break;
                case RaceMenu.TabTypes.CupTotalList:
                    if(GameManager.CurrentGameMode == Enums.GameModes.Cup)
                    {
                        CupBackendHandler.instance.GetCupStandings();
                    }
                    break;
                case RaceMenu.TabTypes.GlobalScoreList:
                    if (GameManager.CurrentGameMode == Enums.GameModes.Tour)
                    {
                        UIManagerBackendHandler.instance.GetScores(null);
                    }else if(GameManager.CurrentGameMode == Enums.GameModes.Event)
                    {
                        EventBackendHandler.instance.GetEventScores();
                    }
                    break;
                case RaceMenu.TabTypes.FriendScoreList:
                    if (GameManager.CurrentGameMode == Enums.GameModes.Tour)
                    {
                        UIManagerBackendHandler.instance.GetFriendScores(null);
                    }else if(GameManager.CurrentGameMode == Enums.GameModes.Event)
                    {
                        EventBackendHandler.instance.GetEventFriendScores(null);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reads ListScoresFound, which is separate from the four found flags; an index outside its
        /// count throws ArgumentOutOfRangeException.
        /// </summary>
        public bool IsScoreWithIndexFound(int paramIndex)
        {
            return ListScoresFound[paramIndex];
        }

        /// <summary>
        /// Sets the scroll view's normalized position so that snapTarget comes into view near the
        /// centre.
        /// </summary>
        private void CenterLeaderboardToPlayer()
        {
            // The layout is rebuilt first so that the newly added rows have their final positions,
            // and the content its final size, before they are read.
            LayoutRebuilder.ForceRebuildLayoutImmediate(gameObject.GetComponent<RectTransform>());
            RectTransform contentRect = LeaderboardScrollRect.content;
            RectTransform viewRect = LeaderboardScrollRect.GetComponent<RectTransform>();

            Vector2 halfViewSize = viewRect.rect.size * 0.5f;
            Vector2 contentSize = contentRect.rect.size;

            // The target's position in content space, shifted by a quarter of the row's width and
            // height.
            var targetCornerPos = contentRect.InverseTransformPoint(snapTarget.position);
            targetCornerPos += new Vector3(snapTarget.rect.size.x, snapTarget.rect.size.y, 0f) * 0.25f;

            // Each axis divides the offset by the content size minus half the view size. Example:
            // with content height 1000, view height 400 and offset y -275, -275 / -800 = 0.34375,
            // so y = 1 - 0.34375 = 0.65625, because a normalized y of 1 is the top.
            Vector2 newPosition = new Vector2(
                Mathf.Clamp01(targetCornerPos.x / (contentSize.x - halfViewSize.x)),
                1f - Mathf.Clamp01(targetCornerPos.y / -(contentSize.y - halfViewSize.y))
            );

            Vector2 centerOffset = new Vector2(
                (halfViewSize.x / contentSize.x),
                (halfViewSize.y / contentSize.y)
            );

            // Scales y up by half the view height over the content height: with the numbers above,
            // 0.65625 + 0.65625 * 0.2 = 0.7875, which is then clamped to 0..1.
            newPosition.y += newPosition.y * centerOffset.y;
            newPosition.y = Mathf.Clamp01 (newPosition.y);

            LeaderboardScrollRect.normalizedPosition = newPosition;
            // Cleared so that a later global list does not centre on a row from this one.
            snapTarget = null;
        }
    }
}
