/*
 * Builds request paths and query strings for the game server and hands them, with typed callbacks,
 * to MobileApp.Instance Get and Post, or sends stat changes through SignalR.Instance. The
 * component hooks SignalR and Facebook events in Awake. When the connection closes or starts
 * reconnecting, a coroutine counts unscaled time up to TIME_OUT, then sets Time.timeScale to 0 and
 * shows a lost-connection popup whose callback runs SoftReset. Initialize must run after login
 * before any call that reads Config or CurrentPlayer, because both stay null until then. Profile
 * results pushed by the server or returned by PlayerApi posts replace CurrentPlayer and are passed
 * to PlayerProgression and OnPlayerUpdateEvent.
 */
using UnityEngine;
using BestHTTP.SignalR;
using Bellaria.Azure;
using Bellaria;
using RaceCentral.Azure.Models;
using Bellaria.Facebook;
using System.Collections.Generic;
using static RaceCentral.Enums;
using RaceCentral.UI;
using System;
using System.Linq;
using Bellaria.AnalyticsSystem;
using RaceCentral.System;
using Bellaria.Localization;
using Bellaria.GhostSystem;
using Utilities = Bellaria.Utilities;

/// <summary>
/// Unity component that owns the connection watchdog and hosts the nested static API groups; the
/// timer, the flags, Config and CurrentPlayer are static, so every instance and every nested class
/// shares them.
/// </summary>
public class RaceCentralClient : MonoBehaviour
{
    #region API endpoints
    /// <summary>
    /// Path prefixes for the server. Each ends in a slash so a suffix can be appended directly, for
    /// example PLAYER_API + "compact/" gives "player/compact/".
    /// </summary>
    private const string PLAYER_API = "player/";
    private const string VEHICLE_API = "vehicle/";
    private const string ERROR_API = "error/";
    private const string FACEBOOK_API = "facebook/";
    private const string MAP_API = "map/";
    private const string PREVIEW_API = "preview/";
    private const string HIGHSCORE_API = "highscore/";
    private const string GHOST_API = "ghost/";
    private const string RATING_API = "rating/";
    private const string LEAGUE_API = "league/";
    private const string TOUR_API = "tour/";
    private const string CUP_API = "cup/";
    private const string EVENT_API = "event/";
    private const string GAMEDATA_API = "gamedata/";
    private const string TEAM_API = "team/";
    private const string NOTIFICATION_API = "notification/";
    private const string CHALLENGE_API = "challenge/";
    private const string MAILBOX_API = "mailbox/";
    private const string CUPRESULT_API = "cupresult/";
    private const string REWARD_API = "reward/";
    #endregion

    /// <summary>
    /// Seconds the connection may stay Closed or Reconnecting before FailedConnection runs.
    /// ConnectionTimer counts it with Time.unscaledDeltaTime, so the count still advances after
    /// timeScale has been set to 0.
    /// </summary>
    private const float TIME_OUT = 6f;

    /// <summary>
    /// Accumulated outage time. Only ResetFlags sets it back to 0, so a timer that finished leaves
    /// it at or above TIME_OUT until Connected or SoftReset runs.
    /// </summary>
    private static float timer = 0;
    private static bool timedOut = false;
    /// <summary>
    /// Set as soon as ConnectionTimer starts and cleared only by ResetFlags. While it is true,
    /// further Closed or Reconnecting events do not start a second timer.
    /// </summary>
    private static bool isProblem = false;

    private static List<StatsTransaction> callbacks = new List<StatsTransaction>();

    /// <summary>
    /// Cached scene lookup. The Unity null check also treats a destroyed component as null, so
    /// after a destroy the getter searches again. It returns null when no active RaceCentralClient
    /// exists.
    /// </summary>
    private static RaceCentralClient _instance;
    public static RaceCentralClient Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<RaceCentralClient>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// When true, OnGUI draws the cheat and soft-reset buttons.
    /// </summary>
    public bool IsDebug = false;
    /// <summary>
    /// Static, so it survives scene loads. Initialize sets it at the end, and it only keeps
    /// FacebookUtil.Initialize from running again on later logins.
    /// </summary>
    private static bool IsInitialized = false;

    /// <summary>
    /// Hooks the static Facebook and SignalR events. Awake runs once per component, so each
    /// RaceCentralClient instance adds its own set of handlers, and OnDestroy removes them.
    /// </summary>
    void Awake()
    {
        FacebookUtil.OnUserInfoReady += PlayerApi.ConnectedToFacebook;
        FacebookUtil.OnLogout += PlayerApi.DisconnectFacebook;
        SignalR.OnConnectionStateChanged += ConnectionStateEventHandler;
        SignalR.OnPlayerUpdated += UpdateProfileEventHandler;
        SignalR.OnStatsUpdated += StatsUpdatedEventHandler;
    }

    void OnDestroy()
    {
        // Removes the same method groups that Awake added. Instance handlers match by target and
        // method, so each component removes only its own subscriptions. The static PlayerApi
        // handlers lose one subscription per destroyed instance.
        FacebookUtil.OnUserInfoReady -= PlayerApi.ConnectedToFacebook;
        FacebookUtil.OnLogout -= PlayerApi.DisconnectFacebook;
        SignalR.OnConnectionStateChanged -= ConnectionStateEventHandler;
        SignalR.OnPlayerUpdated -= UpdateProfileEventHandler;
        SignalR.OnStatsUpdated -= StatsUpdatedEventHandler;
    }

    void OnGUI()
    {
        if (IsDebug)
        {
            // Button sizes are fractions of the screen. On a 1920x1080 screen this one sits at x
            // 19.2 and y 540 and measures 384 by 54 pixels. It sends a Debug-typed stat change of
            // 1500 experience and 5 league points.
            if (GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.5f, Screen.width * 0.2f, Screen.height * 0.05f), "+1500 exp +5 lp"))
            {
                StatsApi.CheatStats(0, 0, 1500, 5);
            }
            // Same size as the first button, placed at 70 percent of the height (y 756 on a 1080
            // screen). It runs the same SoftReset that a lost connection triggers.
            if (GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.7f, Screen.width * 0.2f, Screen.height * 0.05f), "Soft Reset"))
            {
                RaceCentralClient.Instance.SoftReset();
            }
        }
    }

    void TestCallback(Result<List<TourMapPreview>> result)
    {
    }

    #region Static properties

    /// <summary>
    /// True only while both the MobileApp link and the SignalR link report a connection. A drop in
    /// either one makes it false.
    /// </summary>
    public static bool IsConnected
    {
        get { return MobileApp.IsMobileAppConnected && SignalR.IsConnected; }
    }
    
    /// <summary>
    /// Built from the login result in Initialize; null before the first Initialize.
    /// </summary>
    public static RaceCentralConfigData Config
    {
        get;
        private set;
    }

    /// <summary>
    /// Assigned by Initialize, by the server push in UpdateProfileEventHandler, and by
    /// PlayerApi.OnUpdateProfile. Several API methods read CurrentPlayer.Id and throw if it is
    /// still null.
    /// </summary>
    public static Player CurrentPlayer
    {
        get;
        private set;
    }

    /// <summary>
    /// Taken from the login result in Initialize; the public setter lets other code change it
    /// afterwards.
    /// </summary>
    public static bool IsNicknameChangeAllowed
    {
        get;
        set;
    }

    /// <summary>
    /// Stored in PlayerPrefs under "CHOSEN_NICKNAME". PlayerPrefs.GetString returns an empty string
    /// for a missing key, and the getter turns that into null. The private setter is still
    /// reachable from the nested PlayerApi, because nested types can use private members.
    /// </summary>
    public static string PreviousNickname
    {
        get
        {
            string tempNickName = PlayerPrefs.GetString("CHOSEN_NICKNAME");

            if (string.IsNullOrEmpty(tempNickName))
            {
                tempNickName = null;
            }
            return tempNickName;
        }
        private set
        {
            PlayerPrefs.SetString("CHOSEN_NICKNAME", value);
        }
    }

    #endregion

    #region CallBackEvents

    /// <summary>
    /// Server acknowledgement of a stat delivery. It removes the first DeliveryCache entry whose Id
    /// matches and saves player data only in that case. An unknown id changes nothing, and
    /// duplicate ids lose one entry per call.
    /// </summary>
    static void StatsUpdatedEventHandler(string id)
    {
        var update = PlayerProgression.DeliveryCache.Where(x => x.Id == id).FirstOrDefault();
        if (update != null)
        {
            PlayerProgression.DeliveryCache.Remove(update);
            DataUtils.SavePlayerData();
        }
    }

    /// <summary>
    /// Handles Update Profile callbacks, called after a server component updates the user profile
    /// </summary>
    /// <param name="result">result object</param>
    static void UpdateProfileEventHandler(Player result)
    {
        // CurrentPlayer is replaced before PlayerProgression and subscribers are told, so handlers
        // that read CurrentPlayer already see the new profile.
        CurrentPlayer = result;
        PlayerProgression.OnPlayerUpdatedEventHandler(result);
        if (OnPlayerUpdateEvent != null)
        {
            OnPlayerUpdateEvent(result);
        }
        Debug.Log("Player updated via server!");
    }

    public delegate void PlayerUpdateEventHandler(Player value);
    /// <summary>
    /// Event, triggered when Profile is updated via API
    /// </summary>
    public static event PlayerUpdateEventHandler OnPlayerUpdateEvent;

    /// <summary>
    /// Closed and Reconnecting are handled the same way: the watchdog starts unless one is already
    /// running or has already fired. The activeSelf check matters because Unity refuses to start a
    /// coroutine on an inactive GameObject. Connected clears the watchdog, and any other state is
    /// ignored.
    /// </summary>
    void ConnectionStateEventHandler(ConnectionStates state)
    {
        if (state == ConnectionStates.Closed)
        {
            if (!isProblem)
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(ConnectionTimer());
                }
            }
        }
        else if (state == ConnectionStates.Reconnecting)
        {
            if (!isProblem)
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(ConnectionTimer());
                }
            }
        }
        else if (state == ConnectionStates.Connected)
        {
            Connected();
        }
    }
    #endregion

    #region ConnectionStates

    /// <summary>
    /// Runs only in play mode. It freezes game time and then shows the localized lost-connection
    /// popup, whose callback runs SoftReset. An exception while building the popup is only logged,
    /// and timeScale stays 0 until Connected runs.
    /// </summary>
    public static void FailedConnection()
    {
        if (Application.isPlaying)
        {
            Time.timeScale = 0;
            try
            {
                string message = BellariaLanguageManager.GetText("Popup.Connection.LostConnection");
                PopupManager.ShowNotification(string.Empty, message, PopupType.Error, ConnectionLostCallback, Size.Medium);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message);
            }
        }
    }

    /// <summary>
    /// Clears the flags, then stops every coroutine on this component, which ends a pending
    /// ConnectionTimer but also any other coroutine it runs. Time resumes only if the game was not
    /// paused.
    /// </summary>
    void Connected()
    {
        ResetFlags();
        StopAllCoroutines();
        if (!GameManager.IsPaused)
        {
            Time.timeScale = 1;
        }
    }
    #endregion
    #region Connection Timer

    /// <summary>
    /// Setting isProblem first blocks duplicate timers from the events that follow. The loop adds
    /// one frame of unscaled time per iteration: at 60 fps, about 0.0167 seconds per frame, it
    /// takes roughly 360 frames to reach 6 seconds. The count starts from the current timer value,
    /// not from 0.
    /// </summary>
    System.Collections.IEnumerator ConnectionTimer()
    {
        isProblem = true;
        while (timer < TIME_OUT)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        timedOut = true;
        FailedConnection();
    }

    /// <summary>
    /// Returns the watchdog to its idle state. Connected and SoftReset call it before
    /// StopAllCoroutines.
    /// </summary>
    static void ResetFlags()
    {
        isProblem = false;
        timedOut = false;
        timer = 0;
    }

    /// <summary>
    /// Static popup callback, so it reaches the component through Instance; if no instance can be
    /// found, this throws.
    /// </summary>
    static void ConnectionLostCallback()
    {
        Instance.SoftReset();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Flags and coroutines are cleared first, so a running timer cannot fire FailedConnection
    /// during the reset. The game state is then pointed at the start menu before MenuScene loads.
    /// Dialogs and popups are closed only when their managers exist, and SignalR is disconnected
    /// last.
    /// </summary>
    public void SoftReset()
    {
        ResetFlags();
        StopAllCoroutines();

        GameManager.IsReset = true;
        GameManager.IsPaused = false;
        GameManager.CurrentWindow = Window.StartMenu;
        GameManager.PreviousWindow = Window.Splash;

        GameManager.LoadScene("MenuScene", false);

        if (UIDialogManager.instance != null)
        {
            UIDialogManager.instance.CloseAllDialogs();
        }
        if (PopupManager.instance != null)
        {
            PopupManager.instance.CloseAllPopups();
        }
        SignalR.Instance.Disconnect();
    }

    /// <summary>
    /// Order matters. Config comes first, FacebookUtil is set up only on the first call and only if
    /// not already initialized, and then SignalR connects to MobileApp.CurrentServerAddress.
    /// PreviousNickname is seeded only when none is stored, so a nickname saved earlier survives a
    /// new login. CurrentPlayer is set last.
    /// </summary>
    public void Initialize(LoginPlayerResult loginResult)
    {
        Config = new RaceCentralConfigData(loginResult.RaceCentralConfig);

        if (!IsInitialized && !FacebookUtil.Initialized)
        {
            FacebookUtil.Initialize();
        }
        SignalR.Instance.Connect(MobileApp.CurrentServerAddress);
        if (string.IsNullOrEmpty(PreviousNickname))
        {
            PreviousNickname = loginResult.Player.Nickname;
        }

        IsNicknameChangeAllowed = loginResult.IsNicknameChangeAllowed;
        CurrentPlayer = loginResult.Player;

        IsInitialized = true;
    }
    #endregion

    /// <summary>
    /// Utility calls that do not belong to any game feature.
    /// </summary>
    public class UtilApi
    {
        private static void DestroyEverything()
        {
            GameObject[] gos = FindObjectsOfType<GameObject>();
            for (int i = 0; i < gos.Length; i++)
            {
                Destroy(gos[i]);
            }
        }
        /// <summary>
        /// Packs the message, the extra info and freshly generated device info into a three-field
        /// CustomQuery and posts it to ERROR_API without a callback, so the caller never sees a
        /// result.
        /// </summary>
        public static void SendError(string message, string optionalInfo)
        {
            CustomQuery<string, string, Bellaria.System.DeviceInfo> data = new CustomQuery<string, string, Bellaria.System.DeviceInfo>(message, optionalInfo, Utilities.GenerateDeviceInfo());
            MobileApp.Instance.Post<CustomQuery<string, string, Bellaria.System.DeviceInfo>>(ERROR_API, data);
        }

        /// <summary>
        /// Goes through SignalR rather than MobileApp, like the stat updates in StatsApi.
        /// </summary>
        public static void ResetStats()
        {
            SignalR.Instance.ResetStats();
        }

    }

    /// <summary>
    /// Stat changes go over the SignalR connection. Confirmation arrives later through
    /// StatsUpdatedEventHandler, keyed by id.
    /// </summary>
    public class StatsApi
    {
        public void UpdateStats(StatsTransaction statsChange, StatsChangeType changeType = StatsChangeType.Default, Item currencyType = Item.Default)
        {
            SignalR.Instance.UpdateStats(statsChange, changeType);
        }

        /// <summary>
        /// Wraps the four amounts in a StatsTransaction and marks it StatsChangeType.Debug; the
        /// OnGUI cheat button uses it.
        /// </summary>
        public static void CheatStats(int coins, int tickets, int experience, int leaguePoints)
        {
            StatsTransaction tempStats = new StatsTransaction(coins, tickets, experience, leaguePoints);
            SignalR.Instance.UpdateStats(tempStats, StatsChangeType.Debug);

        }
    }

    public class VehicleApi
    {
        /// <summary>
        /// Posts the vehicle description to "vehicle/getid" and expects the id back as a string.
        /// </summary>
        public static void GetId(VehicleData vehicleData, System.Action<Result<string>> callback)
        {
            MobileApp.Instance.Post<VehicleData, string>(VEHICLE_API + "getid", vehicleData, callback);
        }

        /// <summary>
        /// The Get overload is chosen by type inference from the bool callback. The query carries
        /// only vehicleId, so the endpoint decides whose garage is checked.
        /// </summary>
        public static void IsOwned(string vehicleId, System.Action<Result<bool>> callback)
        {
            string url = AzureHelper.QueryBuilder("vehicleId", vehicleId);
            MobileApp.Instance.Get(VEHICLE_API, url, callback);
        }
    }

    public class PlayerApi
    {
        /// <summary>
        /// Stores the nickname locally before posting, so a later DisconnectFacebook can restore it
        /// even if this post fails. A missing country code is derived from the device's system
        /// language. The posted FacebookId is null.
        /// </summary>
        public static void UpdateBasicInfo(string nickName, string avatarCode, string countryCode = null)
        {
            RaceCentralClient.PreviousNickname = nickName;
            if (string.IsNullOrEmpty(countryCode))
            {
                countryCode = Utilities.GetCountryCode(Application.systemLanguage);
            }

            UpdatePlayer(CurrentPlayer.Id, nickName, avatarCode, countryCode);
        }

        /// <summary>
        /// Reposts the current nickname, country and FacebookId with only the avatar changed.
        /// </summary>
        public static void UpdateAvatar(string avatarCode)
        {
            UpdatePlayer(CurrentPlayer.Id, CurrentPlayer.Nickname, avatarCode, CurrentPlayer.CountryCode, CurrentPlayer.FacebookId);
        }

        /// <summary>
        /// Shared profile write. The result always goes to OnUpdateProfile, which replaces
        /// CurrentPlayer on success.
        /// </summary>
        private static void UpdatePlayer(string userId, string nickname, string avatarCode, string countryCode, string facebookId = null)
        {
            CompactPlayer tempPlayer = new CompactPlayer()
            {
                Id = userId,
                Nickname = nickname,
                AvatarCode = avatarCode,
                CountryCode = countryCode,
                FacebookId = facebookId
            };

            MobileApp.Instance.Post<CompactPlayer, Player>(PLAYER_API, tempPlayer, OnUpdateProfile);
        }

        /// <summary>
        /// Builds a Facebook-linked profile with avatar code "FACEBOOK". The nickname becomes the
        /// first letter of the first name, a dot and the last name; FirstName "Xy" and LastName
        /// "Zw" give "X.Zw". If either name is empty, the current nickname is kept. Gender and
        /// birthday go to analytics before the post, and an empty FBId throws instead of posting.
        /// </summary>
        public static void ConnectedToFacebook(User user)
        {
            if (!string.IsNullOrEmpty(user.FBId))
            {
                CompactPlayer tempPlayer = new CompactPlayer()
                {
                    Id = CurrentPlayer.Id,
                    Nickname = CurrentPlayer.Nickname,
                    AvatarCode = "FACEBOOK",
                    CountryCode = CurrentPlayer.CountryCode,
                    FacebookId = user.FBId
                };
                if (!string.IsNullOrEmpty(user.FirstName) && !string.IsNullOrEmpty(user.LastName))
                {
                    tempPlayer.Nickname = user.FirstName.Substring(0, 1) + "." + user.LastName;
                }

                CustomAnalyticEvents.SendUserAtributes(user.Gender, user.Birthday);
                MobileApp.Instance.Post<CompactPlayer, Player>(PLAYER_API, tempPlayer, OnUpdateProfile);
            }
            else
            {
                throw new System.NullReferenceException("facebookId was null or empty!");
            }
        }

        /// <summary>
        /// Edits the CurrentPlayer object itself, so the cleared FacebookId, the local avatar name
        /// and the restored nickname show up locally before the server answers. The nickname is
        /// PreviousNickname, which is null if nothing was stored.
        /// </summary>
        public static void DisconnectFacebook()
        {
            Player tempPlayer = RaceCentralClient.CurrentPlayer;
            tempPlayer.FacebookId = null;
            tempPlayer.AvatarCode = AvatarManager.instance.CurrentAvatar.name;
            tempPlayer.Nickname = RaceCentralClient.PreviousNickname;

            MobileApp.Instance.Post<Player, Player>(PLAYER_API, tempPlayer, OnUpdateProfile);
        }

        public static void GetPlayer(string userId, System.Action<Result<Player>> callback)
        {
            // A single id is sent under the plural "userIds" key, the same key GetPlayers uses, so
            // one endpoint serves both.
            string url = AzureHelper.QueryBuilder("userIds", userId);
            MobileApp.Instance.Get<Player>(PLAYER_API, url, callback);
        }

        public static void GetPlayers(string[] userIds, System.Action<Result<List<Player>>> callback)
        {
            // The ids are joined into one value by Utilities.GetCommaSeparatedFromArray and sent
            // under "userIds".
            string url = AzureHelper.QueryBuilder("userIds", Utilities.GetCommaSeparatedFromArray(userIds));
            MobileApp.Instance.Get<List<Player>>(PLAYER_API, url, callback);
        }

        public static void GetCompactPlayer(string userId, System.Action<Result<CompactPlayer>> callback)
        {
            string url = AzureHelper.QueryBuilder("userIds", userId);
            // Same query as GetPlayer, but sent to the "compact/" sub-path and typed as
            // CompactPlayer.
            MobileApp.Instance.Get<CompactPlayer>(PLAYER_API + "compact/", url, callback);
        }

        public static void GetCompactPlayers(string[] userIds, System.Action<Result<List<CompactPlayer>>> callback)
        {
            string url = AzureHelper.QueryBuilder("userIds", Utilities.GetCommaSeparatedFromArray(userIds));
            MobileApp.Instance.Get<List<CompactPlayer>>(PLAYER_API + "compact/", url, callback);
        }

        public static void GetGamerCard(string userId, System.Action<Result<PublicPlayer>> callback)
        {
            string url = AzureHelper.QueryBuilder("userId", userId);
            // This endpoint uses the singular "userId" key, unlike the other player lookups.
            MobileApp.Instance.Get<PublicPlayer>(PLAYER_API + "gamercard/", url, callback);
        }

        public static void GetMyTrack(string userId, int slot, System.Action<Result<MyTrack>> callback)
        {
            // Two-key query; the int slot is added as an object and turned into text by
            // AzureHelper.QueryBuilder.
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("userId", userId);
            dict.Add("slot", slot);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<MyTrack>(PLAYER_API + "mytracks/", url, callback);
        }

        public static void Search(string userName, System.Action<Result<List<Player>>> callback)
        {
            string url = AzureHelper.QueryBuilder("userName", userName);
            MobileApp.Instance.Get<List<Player>>(PLAYER_API + "search/", url, callback);
        }

        /// <summary>
        /// Shared result handler for every PlayerApi profile write. On success it does what the
        /// server push handler does, minus the log line. On failure it shows a fatal error built
        /// from the server's message.
        /// </summary>
        static void OnUpdateProfile(Result<Player> result)
        {
            if (result.Success)
            {
                RaceCentralClient.CurrentPlayer = result.Data;
                PlayerProgression.OnPlayerUpdatedEventHandler(result.Data);
                if (RaceCentralClient.OnPlayerUpdateEvent != null)
                {
                    RaceCentralClient.OnPlayerUpdateEvent(result.Data);
                }
            }
            else
            {
                ErrorManager.ShowFatalError(result.Error.Message, string.Empty);
            }
        }

        /// <summary>
        /// Nested under PlayerApi, so it is reached as PlayerApi.VehicleApi and is separate from
        /// the outer VehicleApi. It writes to "player/vehicle/" rather than VEHICLE_API.
        /// </summary>
        public class VehicleApi
        {
            public static void UpdateGarage(VehicleData vehicleData, System.Action<Result<string>> callback)
            {
                MobileApp.Instance.Post<VehicleData, string>(PLAYER_API + "vehicle/", vehicleData, callback);
            }
        }
    }

    public class GhostApi
    {
        /// <summary>
        /// The personal best is looked up by map and by score type. The enum value is added as an
        /// object and turned into text by the query builder.
        /// </summary>
        public static void GetPersonalBest(string mapId, ScoreType scoreType, System.Action<Result<GhostCarData>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("mapId", mapId);
            dict.Add("scoreType", scoreType);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<GhostCarData>(GHOST_API + "personal/", url, callback);
        }

        public static void GetTargetGhostData(string mapId, System.Action<Result<GhostCarData>> callback)
        {
            string url = AzureHelper.QueryBuilder("mapId", mapId);
            MobileApp.Instance.Get<GhostCarData>(GHOST_API + "target/", url, callback);
        }

        /// <summary>
        /// Adds the comma-joined friend ids to the map and score type so one request returns
        /// several ghosts.
        /// </summary>
        public static void GetFriendsGhostData(string mapId, ScoreType scoreType, string[] friendIds, System.Action<Result<List<GhostCarData>>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("mapId", mapId);
            dict.Add("scoreType", scoreType);
            dict.Add("friendIds", Utilities.GetCommaSeparatedFromArray(friendIds));

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<List<GhostCarData>>(GHOST_API + "friends/", url, callback);
        }

        /// <summary>
        /// The query includes CurrentPlayer.Id, so this throws before Initialize has set the
        /// player.
        /// </summary>
        public static void GetBestLeaguePoolGhostData(string mapId, System.Action<Result<GhostCarData>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("userId", CurrentPlayer.Id);
            dict.Add("mapId", mapId);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<GhostCarData>(GHOST_API + "league/pool/", url, callback);
        }

        public static void GetBestGlobalGhostData(string mapId, System.Action<Result<GhostCarData>> callback)
        {
            string url = AzureHelper.QueryBuilder("mapId", mapId);
            MobileApp.Instance.Get<GhostCarData>(GHOST_API + "global/", url, callback);
        }

        public static void GetGhostData(string highscoreId, System.Action<Result<GhostCarData>> callback)
        {
            string url = AzureHelper.QueryBuilder("highscoreId", highscoreId);
            MobileApp.Instance.Get<GhostCarData>(GHOST_API, url, callback);
        }

        /// <summary>
        /// The caller's maxCount goes out under the key "count".
        /// </summary>
        public static void GetRandomGhosts(string mapId, int maxCount, System.Action<Result<List<GhostCarData>>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("mapId", mapId);
            dict.Add("count", maxCount);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<List<GhostCarData>>(GHOST_API + "random/", url, callback);
        }

        /// <summary>
        /// Best ghost on one map within one cup pool; GetCupPoolGhosts below adds a count and uses
        /// the "cup/pool/" sub-path.
        /// </summary>
        public static void GetCupPoolMapBest(string mapId, string cupPoolId, System.Action<Result<GhostCarData>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("mapId", mapId);
            dict.Add("cupPoolId", cupPoolId);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<GhostCarData>(GHOST_API + "cup/", url, callback);
        }

        public static void GetCupPoolGhosts(string mapId, string cupPoolId, int maxCount, System.Action<Result<List<GhostCarData>>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("mapId", mapId);
            dict.Add("cupPoolId", cupPoolId);
            dict.Add("count", maxCount);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<List<GhostCarData>>(GHOST_API + "cup/pool/", url, callback);
        }

        /// <summary>
        /// Event ghosts are looked up by pool only; no map id is sent.
        /// </summary>
        public static void GetEventGhosts(string eventPoolId, int maxCount, System.Action<Result<List<GhostCarData>>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("eventPoolId", eventPoolId);
            dict.Add("count", maxCount);
            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<List<GhostCarData>>(GHOST_API + "event/", url, callback);
        }

        /// <summary>
        /// Checks run in order and the first failure throws. Ghost data must be at least 5
        /// characters: "abcd" throws, while "abcde" passes. The ghost links to its highscore only
        /// through a BaseHighscore that carries just the Id. The callback defaults to null.
        /// </summary>
        public static void SendGhost(string highscoreId, string data, string version, System.Action<Result<string>> callback = null)
        {
            if (string.IsNullOrEmpty(highscoreId))
            {
                throw new System.ArgumentNullException("HighscoreId can't be null!");
            }
            if (string.IsNullOrEmpty(data) || data.Length < 5)
            {
                throw new System.ArgumentNullException("Data not in correct format!");
            }
            if (string.IsNullOrEmpty(version))
            {
                throw new System.ArgumentNullException("Version can't be null!");
            }

            GhostCarData ghostData = new GhostCarData()
            {
                Highscore = new BaseHighscore() { Id = highscoreId },
                Data = data,
                Version = version
            };
            
            MobileApp.Instance.Post<GhostCarData, string>(GHOST_API, ghostData, callback);
        }
    }

    public class MapDataApi
    {
        /// <summary>
        /// Each check shows a fatal error, logs and then throws, so the error screen appears before
        /// the caller gets the exception. Slot 0 is accepted; only negative slots are refused. The
        /// map name is generated after the slot check.
        /// </summary>
        public static void Send(int slot, int trackValue, string blocks, string rotations, string types, string decorations, float total,
                                List<float> lapTimes, VehicleData vehicle, string ghostCarDataString, System.Action<Result<MapData>> callback)
        {
            if (slot < 0)
            {
                ErrorManager.ShowFatalError("Save slot not given!", "Fatal error!");
                Debug.Log("Save slot not given!");
                throw new System.ArgumentNullException("Save slot has to be delivered!");
            }
            string name = RaceCentral.System.Utilities.GenerateMapName();
            if (string.IsNullOrEmpty(blocks))
            {
                ErrorManager.ShowFatalError("blocks is empty!", "Fatal error!");
                Debug.Log("blocks is empty!");
                throw new System.ArgumentNullException("blocks is empty!");
            }
            if (string.IsNullOrEmpty(rotations))
            {
                ErrorManager.ShowFatalError("rotations is empty!", "Fatal error!");
                Debug.Log("rotations is empty!");
                throw new System.ArgumentNullException("rotations is empty!");
            }
            if (string.IsNullOrEmpty(types))
            {
                ErrorManager.ShowFatalError("types is empty!", "Fatal error!");
                Debug.Log("types is empty!");
                throw new System.ArgumentNullException("types is empty!");
            }
            if (string.IsNullOrEmpty(decorations))
            {
                ErrorManager.ShowFatalError("decorations is empty!", "Fatal error!");
                Debug.Log("decorationsis empty!");
                throw new System.ArgumentNullException("decorations is empty!");
            }
            // The total argument is only checked for zero. The Total that is posted is recomputed
            // from lapTimes below.
            if (total == 0f)
            {
                ErrorManager.ShowFatalError("total is 0f!", "Fatal error!");
                Debug.Log("total is 0f!");
                throw new System.ArgumentNullException("total is 0f!");
            }
            if (lapTimes == null || lapTimes.Count <= 0)
            {
                ErrorManager.ShowFatalError("lapTimes is null or empty!", "Fatal error!");
                Debug.Log("lapTimes is null or empty!");
                throw new System.ArgumentNullException("lapTimes is null or empty!");
            }
            if (vehicle == null)
            {
                ErrorManager.ShowFatalError("vehicle is null!", "Fatal error!");
                Debug.Log("vehicle is null!");
                throw new System.ArgumentNullException("vehicle is null!");
            }

            if (lapTimes == null || lapTimes.Count <= 0)
            {
                ErrorManager.ShowFatalError("lapTimes is null or empty!", "Fatal error!");
                Debug.Log("lapTimes is null or empty!");
                throw new System.ArgumentNullException("lapTimes is null or empty!");
            }
            if (lapTimes == null || lapTimes.Count <= 0)
            {
                ErrorManager.ShowFatalError("lapTimes is null or empty!", "Fatal error!");
                Debug.Log("lapTimes is null or empty!");
                throw new System.ArgumentNullException("lapTimes is null or empty!");
            }


            MapData mapData = new MapData()
            {
                Name = name,
                BlockCharacters = blocks,
                RotationCharacters = rotations,
                TypeCharacters = types,
                DecorationCharacters = decorations,
                TrackValue = trackValue
            };

            // Laps {31.2, 29.8, 30.5} give BestLap 29.8 and Total 91.5. The current player object
            // is attached as the score's owner.
            BaseHighscore highscore = new BaseHighscore()
            {
                BestLap = lapTimes.Min(),
                Total = lapTimes.Sum(),
                Player = RaceCentralClient.CurrentPlayer,
                VehicleData = vehicle,
            };

            // Ghost string and version are checked only after the map and score objects are built,
            // but still before anything is sent. The same 5-character minimum as in SendGhost
            // applies, and the version comes from GhostManager rather than from a parameter.
            if (string.IsNullOrEmpty(ghostCarDataString) || ghostCarDataString.Length < 5)
            {
                ErrorManager.ShowFatalError("GhostData not in correct format!", "Fatal error!");
                Debug.Log("GhostData not in correct format!");
                throw new System.ArgumentNullException("GhostData not in correct format!");
            }
            if (string.IsNullOrEmpty(GhostManager.Version))
            {
                ErrorManager.ShowFatalError("Version can't be null", "Fatal error!");
                Debug.Log("Version can't be null");
                throw new System.ArgumentNullException("Version can't be null!");
            }
            GhostCarData ghostCarData = new GhostCarData()
            {
                Data = ghostCarDataString,
                Version = GhostManager.Version
            };

            // A single post carries the score, the ghost, the map and the slot, and the server's
            // MapData comes back through the callback.
            PublishData publishData = new PublishData()
            {
                Highscore = highscore,
                GhostCarData = ghostCarData,
                MapData = mapData,
                Slot = slot
            };
            MobileApp.Instance.Post<PublishData, MapData>(MAP_API, publishData, callback);
        }

        /// <summary>
        /// Clearing a slot is sent as a Get, with only the slot number in the query.
        /// </summary>
        public static void Clear(int slot, System.Action<Result<MapData>> callback)
        {
            string url = AzureHelper.QueryBuilder("slot", slot);
            MobileApp.Instance.Get<MapData>(MAP_API + "clear/", url, callback);
        }

        public static void Get(string mapId, System.Action<Result<MapData>> callback)
        {
            string url = AzureHelper.QueryBuilder("mapId", mapId);
            MobileApp.Instance.Get<MapData>(MAP_API, url, callback);
        }

        /// <summary>
        /// Same map lookup as Get, but sent to the "compact/" sub-path and typed as CompactMapData.
        /// </summary>
        public static void GetCompactData(string mapId, System.Action<Result<CompactMapData>> callback)
        {
            
            string url = AzureHelper.QueryBuilder("mapId", mapId);
            MobileApp.Instance.Get<CompactMapData>(MAP_API + "compact/", url, callback);
        }
    }

    public class TourApi
    {
        public static void PostTourScores(string[] mapIds, System.Action<Result<string>> callback)
        {
            // Two-field query: the current player's id first, then the map ids joined into one
            // string.
            CustomQuery<string, string> query = new CustomQuery<string, string>(
                                                    CurrentPlayer.Id,
                                                    Utilities.GetCommaSeparatedFromArray(mapIds));
            MobileApp.Instance.Post<CustomQuery<string, string>, string>(TOUR_API, query, callback);
        }


        /// <summary>
        /// Same payload as PostTourScores, posted to "leave/", and the result is a list of strings.
        /// </summary>
        public static void LeaveTour(string[] mapIds, System.Action<Result<List<string>>> callback)
        {
            CustomQuery<string, string> query = new CustomQuery<string, string>(
                                                    CurrentPlayer.Id,
                                                    Utilities.GetCommaSeparatedFromArray(mapIds));
            MobileApp.Instance.Post<CustomQuery<string, string>, List<string>>(TOUR_API + "leave/", query, callback);
        }

        public static void GetMaps(string[] mapIds, System.Action<Result<List<TourMapPreview>>> callback)
        {
            // Shares the "tour/preview/" endpoint with GetRandom; the server tells them apart by
            // the query keys "mapIds" or "count".
            string url = AzureHelper.QueryBuilder("mapIds", Utilities.GetCommaSeparatedFromArray(mapIds));
            MobileApp.Instance.Get<List<TourMapPreview>>(TOUR_API + "preview/", url, callback);
        }

        public static void GetRandom(System.Action<Result<List<TourMapPreview>>> callback)
        {
            // The shortest overload asks for one map; both short overloads exclude played and
            // expired maps.
            GetRandom(1, true, true, callback);
        }

        public static void GetRandom(int count, System.Action<Result<List<TourMapPreview>>> callback)
        {
            GetRandom(count, true, true, callback);
        }

        public static void GetRandom(int count, bool excludePlayed, bool excludeExpired, System.Action<Result<List<TourMapPreview>>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("count", count);
            dict.Add("excludePlayed", excludePlayed);
            // The excludeExpired argument is sent under the key "excludeCleared".
            dict.Add("excludeCleared", excludeExpired);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<List<TourMapPreview>>(TOUR_API + "preview/", url, callback);
        }

    }

    public class HighscoreApi
    {

        /// <summary>
        /// Total and BestLap are the sum and the minimum of the laps. A null list throws, and an
        /// empty list makes Min throw InvalidOperationException. By default the response filter
        /// asks for 10 entries sorted by Total within the League filter, with no offset.
        /// </summary>
        public static void SendMyTrackScore(string mapId, List<float> lapTimes, VehicleData vehicle,
                                            Action<Result<PostScoreResult>> callback,
                                            int limit = 10, int? offset = null, SortBy sortBy = SortBy.Total, FilterBy filterBy = FilterBy.League)
        {
            BaseHighscore highscoreData = new BaseHighscore()
            {
                Player = CurrentPlayer,
                MapId = mapId,
                Total = lapTimes.Sum(),
                BestLap = lapTimes.Min(),
                VehicleData = vehicle,
            };

            ResponseScoreFilter responseFilter = new ResponseScoreFilter()
            {
                Limit = limit,
                SortBy = sortBy,
                FilterBy = filterBy,
                Offset = offset
            };

            CustomQuery<BaseHighscore, ResponseScoreFilter> query = new CustomQuery<BaseHighscore, ResponseScoreFilter>(highscoreData, responseFilter);
            MobileApp.Instance.Post<CustomQuery<BaseHighscore, ResponseScoreFilter>, PostScoreResult>(HIGHSCORE_API + "mytracks/", query, callback);
        }


        /// <summary>
        /// Same payload and defaults as SendMyTrackScore; only the "tour/" endpoint and the
        /// PostTourScoreResult type differ.
        /// </summary>
        public static void SendTourScore(string mapId, List<float> lapTimes, VehicleData vehicle,
                                             Action<Result<PostTourScoreResult>> callback,
                                             int limit = 10, int? offset = null, SortBy sortBy = SortBy.Total, FilterBy filterBy = FilterBy.League)
        {
            BaseHighscore highscoreData = new BaseHighscore()
            {
                Player = CurrentPlayer,
                MapId = mapId,
                Total = lapTimes.Sum(),
                BestLap = lapTimes.Min(),
                VehicleData = vehicle,
            };

            ResponseScoreFilter responseFilter = new ResponseScoreFilter()
            {
                Limit = limit,
                SortBy = sortBy,
                FilterBy = filterBy,
                Offset = offset
            };

            CustomQuery<BaseHighscore, ResponseScoreFilter> query = new CustomQuery<BaseHighscore, ResponseScoreFilter>(highscoreData, responseFilter);
            MobileApp.Instance.Post<CustomQuery<BaseHighscore, ResponseScoreFilter>, PostTourScoreResult>(HIGHSCORE_API + "tour/", query, callback);
        }

        /// <summary>
        /// CupHighscoreData adds the cup and pool ids. It is passed where a BaseHighscore is
        /// expected, so it must derive from it. The default filter here is Global rather than
        /// League.
        /// </summary>
        public static void SendCupScore(string mapId, List<float> lapTimes, VehicleData vehicle,
                                           string cupId, string cupPoolId, Action<Result<PostCupScoreResult>> callback,
                                           int limit = 10, int? offset = null, SortBy sortBy = SortBy.Total, FilterBy filterBy = FilterBy.Global)
        {
            CupHighscoreData highscoreData = new CupHighscoreData()
            {
                Player = CurrentPlayer,
                MapId = mapId,
                CupId = cupId,
                CupPoolId = cupPoolId,
                Total = lapTimes.Sum(),
                BestLap = lapTimes.Min(),
                VehicleData = vehicle,
            };

            ResponseScoreFilter responseFilter = new ResponseScoreFilter()
            {
                Limit = limit,
                SortBy = sortBy,
                FilterBy = filterBy,
                Offset = offset
            };

            CustomQuery<BaseHighscore, ResponseScoreFilter> query = new CustomQuery<BaseHighscore, ResponseScoreFilter>(highscoreData, responseFilter);
            MobileApp.Instance.Post<CustomQuery<BaseHighscore, ResponseScoreFilter>, PostCupScoreResult>(HIGHSCORE_API + "cup/", query, callback);
        }

        /// <summary>
        /// Events send one time only: bestLap fills both Total and BestLap. The query is typed with
        /// EventHighscoreData so that its event fields go out with it.
        /// </summary>
        public static void SendEventScore(string mapId, string eventId, string eventPoolId, float bestLap, VehicleData vehicle,
                                          Action<Result<PostEventScoreResult>> callback,
                                          int limit = 10, int? offset = null, SortBy sortBy = SortBy.Total, FilterBy filterBy = FilterBy.Global)
        {
            EventHighscoreData highscoreData = new EventHighscoreData()
            {
                MapId = mapId,
                EventId = eventId,
                EventPoolId = eventPoolId,
                Player = CurrentPlayer,
                VehicleData = vehicle,
                Total = bestLap,
                BestLap = bestLap
            };

            ResponseScoreFilter responseFilter = new ResponseScoreFilter()
            {
                Limit = limit,
                SortBy = sortBy,
                FilterBy = filterBy,
                Offset = offset
            };

            CustomQuery<EventHighscoreData, ResponseScoreFilter> query = new CustomQuery<EventHighscoreData, ResponseScoreFilter>(highscoreData, responseFilter);
            MobileApp.Instance.Post<CustomQuery<EventHighscoreData, ResponseScoreFilter>, PostEventScoreResult>(HIGHSCORE_API + "event/", query, callback);
        }


        /// <summary>
        /// CreateRequest builds the query and throws before any request if mapId is empty.
        /// </summary>
        public static void GetTourScore(string mapId, int limit, SortBy sortBy, FilterBy filterBy, Action<Result<TourScoreResult>> callback,
                                     int? offset = null, string[] friendIds = null)
        {
            Dictionary<string, object> dict = CreateRequest(mapId, limit, sortBy, filterBy, offset, friendIds);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<TourScoreResult>(HIGHSCORE_API + "tour/", url, callback);
        }

        /// <summary>
        /// The filter is always Global here. cupPoolId is added only when cupId is present, so a
        /// pool id given without a cup id is dropped.
        /// </summary>
        public static void GetCupScore(string mapId, int limit, SortBy sortBy, string cupId, string cupPoolId, Action<Result<CupScoreResult>> callback,
                                            int? offset = null, string[] friendIds = null)
        {
            Dictionary<string, object> dict = CreateRequest(mapId, limit, sortBy, FilterBy.Global, offset, friendIds);
            if (!string.IsNullOrEmpty(cupId))
            {
                dict.Add("cupId", cupId);
                if (!string.IsNullOrEmpty(cupPoolId))
                {
                    dict.Add("cupPoolId", cupPoolId);
                }
            }
            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<CupScoreResult>(HIGHSCORE_API + "cup/", url, callback);
        }

        /// <summary>
        /// Uses the event variant of the builder, keyed by event id instead of map id, with the
        /// filter fixed to Global.
        /// </summary>
        public static void GetEventScore(string eventId, string eventPoolId, int limit, SortBy sortBy, Action<Result<ScoreResult>> callback,
                                         int? offset = null, string[] friendIds = null)
        {
            Dictionary<string, object> dict = CreateEventRequest(eventId, eventPoolId, limit, sortBy, FilterBy.Global, offset, friendIds);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get<ScoreResult>(HIGHSCORE_API + "event/", url, callback);
        }

        /// <summary>
        /// Builds the common score query. Offset is added only when it has a value. friendIds has
        /// three cases: null adds no key, an empty array sends the literal "EMPTY", and a non-empty
        /// array sends the comma-joined ids. An empty mapId throws NullReferenceException.
        /// </summary>
        static Dictionary<string, object> CreateRequest(string mapId, int limit, SortBy sortBy, FilterBy filterBy, int? offset, string[] friendIds)
        {
            if (!string.IsNullOrEmpty(mapId))
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("mapId", mapId);
                dict.Add("limit", limit);
                dict.Add("sortBy", sortBy);
                dict.Add("filterBy", filterBy);
                if (offset.HasValue)
                {
                    dict.Add("offset", offset);
                }
                if (friendIds != null)
                {
                    if (friendIds.Length > 0)
                    {
                        dict.Add("friendIds", Utilities.GetCommaSeparatedFromArray(friendIds));
                    }
                    else
                    {
                        dict.Add("friendIds", "EMPTY");
                    }
                }
                return dict;
            }
            else
            {
                throw new System.NullReferenceException("mapId is null!");
            }
        }

        /// <summary>
        /// Same rules as CreateRequest, keyed by eventId. eventPoolId is always added, even when
        /// null or empty; only eventId is checked.
        /// </summary>
        static Dictionary<string, object> CreateEventRequest(string eventId, string eventPoolId, int limit, SortBy sortBy, FilterBy filterBy, int? offset, string[] friendIds)
        {
            if (!string.IsNullOrEmpty(eventId))
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                dict.Add("eventId", eventId);
                dict.Add("eventPoolId", eventPoolId);
                dict.Add("limit", limit);
                dict.Add("sortBy", sortBy);
                dict.Add("filterBy", filterBy);
                if (offset.HasValue)
                {
                    dict.Add("offset", offset);
                }
                if (friendIds != null)
                {
                    if (friendIds.Length > 0)
                    {
                        dict.Add("friendIds", Utilities.GetCommaSeparatedFromArray(friendIds));
                    }
                    else
                    {
                        dict.Add("friendIds", "EMPTY");
                    }
                }
                return dict;
            }
            else
            {
                throw new System.NullReferenceException("mapId is null!");
            }
        }
    }

    public class RatingApi
    {
        public static void HasRated(string userId, string mapId, System.Action<Result<bool>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("userId", userId);
            dict.Add("mapId", mapId);

            string url = AzureHelper.QueryBuilder(dict);
            // Rating calls live under MAP_API; this path has no trailing slash.
            MobileApp.Instance.Get<bool>(MAP_API + "rating/hasrated", url, callback);
        }

        /// <summary>
        /// Posts only the map id; the callback receives an int from the server.
        /// </summary>
        public static void Vote(string mapId, System.Action<Result<int>> callback)
        {
            CustomQuery<string> query = new CustomQuery<string>(mapId);
            MobileApp.Instance.Post<CustomQuery<string>, int>(MAP_API + "rating/", query, callback);
        }
    }

    public class LeagueApi
    {
        /// <summary>
        /// Gets the player information, which is displayed on the league page
        /// </summary>
        public static void GetLeagueStatistics(string userId, System.Action<Result<LeagueStatistics>> callback)
        {
            string url = AzureHelper.QueryBuilder("userId", userId);
            MobileApp.Instance.Get<LeagueStatistics>(LEAGUE_API + "stats/", url, callback);
        }
        public static void GetPlayerRank(System.Action<Result<int>> callback)
        {
            // Uses the Get overload without a query string; only the "rank/" path is sent.
            MobileApp.Instance.Get<int>(LEAGUE_API + "rank/", callback);
        }
    }

    public class CupApi
    {
        public static void Get(System.Action<Result<CupPreview>> callback)
        {
            // No query; the whole cup preview comes back in one CupPreview.
            MobileApp.Instance.Get<CupPreview>(CUP_API, callback);
        }

        public static void Join(string cupId, System.Action<Result<string>> callback)
        {
            CustomQuery<string> query = new CustomQuery<string>(cupId);
            MobileApp.Instance.Post<CustomQuery<string>, string>(CUP_API + "join/", query, callback);
        }
        public static void GetScoreboards(string cupPoolId, System.Action<Result<List<CupStandingItem>>> callback)
        {
            string url = AzureHelper.QueryBuilder("cupPoolId", cupPoolId);
            MobileApp.Instance.Get<List<CupStandingItem>>(CUP_API + "scoreboards/", url, callback);
        }

        /// <summary>
        /// Positions come back as nullable ints, so an entry can be null. The Get type is inferred
        /// from the callback.
        /// </summary>
        public static void GetCupPositions(string userId, string cupPoolId, System.Action<Result<List<int?>>> callback)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("userId", userId);
            dict.Add("cupPoolId", cupPoolId);

            string url = AzureHelper.QueryBuilder(dict);
            MobileApp.Instance.Get(CUP_API + "positions/", url, callback);
        }
    }

    public class EventApi
    {
        /// <summary>
        /// No query; the whole event preview comes back in one EventPreview.
        /// </summary>
        public static void Get(System.Action<Result<EventPreview>> callback)
        {
            MobileApp.Instance.Get<EventPreview>(EVENT_API, callback);
        }

        public static void Join(string eventId, System.Action<Result<string>> callback)
        {
            CustomQuery<string> query = new CustomQuery<string>(eventId);
            MobileApp.Instance.Post<CustomQuery<string>, string>(EVENT_API + "join/", query, callback);
        }

        public static void GetStatistics(string eventPoolId, System.Action<Result<EventStatistics>> callback)
        {
            string url = AzureHelper.QueryBuilder("eventPoolId", eventPoolId);
            MobileApp.Instance.Get<EventStatistics>(EVENT_API + "stats/", url, callback);
        }

        /// <summary>
        /// Posts to HIGHSCORE_API's "event/finish/" rather than EVENT_API, with the current
        /// player's id first and the map id second.
        /// </summary>
        public static void Finish(string mapId, System.Action<Result<int>> callback)
        {
            CustomQuery<string, string> query = new CustomQuery<string, string>(CurrentPlayer.Id, mapId);
            MobileApp.Instance.Post<CustomQuery<string, string>, int>(HIGHSCORE_API + "event/finish/", query, callback);
        }
    }

    public class DataApi
    {
        /// <summary>
        /// The payload's device info comes from Utilities.GenerateDeviceInfo, and the server's copy
        /// of PlayerGameData comes back through the callback.
        /// </summary>
        public static void Backup(string deviceId, string dataString, string serializationVersion, Action<Result<PlayerGameData>> callback)
        {
            PlayerGameData playerData = new PlayerGameData()
            {
                DeviceInfo = Utilities.GenerateDeviceInfo(),
                DataString = dataString,
                SerializationVersion = serializationVersion
            };

            MobileApp.Instance.Post<PlayerGameData, PlayerGameData>(GAMEDATA_API, playerData, callback);
        }

        /// <summary>
        /// Restore reads from the same GAMEDATA_API path that Backup posts to, keyed by ticketId.
        /// </summary>
        public static void Restore(string ticketId, Action<Result<PlayerGameData>> callback)
        {
            string url = AzureHelper.QueryBuilder("ticketId", ticketId);
            MobileApp.Instance.Get<PlayerGameData>(GAMEDATA_API, url, callback);
        }
    }

    public class MailboxApi
    {
        /// <summary>
        /// Mailbox calls use sub-paths of PLAYER_API. This one needs CurrentPlayer to be set.
        /// </summary>
        public static void GetMessages(Action<Result<Mailbox>> callback)
        {
            string url = AzureHelper.QueryBuilder("userId", CurrentPlayer.Id);
            MobileApp.Instance.Get<Mailbox>(PLAYER_API + "mailbox/", url, callback);
        }

        public static void TryClaimReward(string rewardId, Action<Result<string>> callback)
        {
            CustomQuery<string> query = new CustomQuery<string>(rewardId);
            MobileApp.Instance.Post<CustomQuery<string>, string>(PLAYER_API + "mailbox/claim/", query, callback);
        }

        /// <summary>
        /// Posts only the map id and receives RewardData, where TryClaimReward receives a plain
        /// string.
        /// </summary>
        public static void ClaimMyTrackReward(string mapId, Action<Result<RewardData>> callback)
        {
            CustomQuery<string> query = new CustomQuery<string>(mapId);
            MobileApp.Instance.Post<CustomQuery<string>, RewardData>(PLAYER_API + "mytracks/claim/", query, callback);
        }
    }

    public class TeamApi
    {
        public static void Search(string teamName, Action<Result<List<TeamCompactData>>> callback)
        {
            string url = AzureHelper.QueryBuilder("teamName", teamName);
            MobileApp.Instance.Get<List<TeamCompactData>>(TEAM_API + "search/", url, callback);
        }

        public static void GetRankings(Action<Result<List<TeamCompactData>>> callback)
        {
            MobileApp.Instance.Get<List<TeamCompactData>>(TEAM_API + "rankings/", callback);
        }

        public static void Get(string teamId, Action<Result<TeamData>> callback)
        {
            string url = AzureHelper.QueryBuilder("teamId", teamId);
            MobileApp.Instance.Get<TeamData>(TEAM_API, url, callback);
        }

        /// <summary>
        /// No Id is set locally; the callback receives the team data that the server returns.
        /// </summary>
        public static void Create(string name, string description, string countryCode, string avatarCode, TeamVisibility visibility, Action<Result<TeamData>> callback)
        {
            TeamData team = new TeamData()
            {
                Name = name,
                Description = description,
                CountryCode = countryCode,
                Visibility = visibility,
                AvatarCode = avatarCode
            };

            MobileApp.Instance.Post<TeamData, TeamData>(TEAM_API, team, callback);
        }

        /// <summary>
        /// Join sends the id wrapped in a CustomQuery, while Leave below sends a TeamData with only
        /// Id set, so the two endpoints receive different payload shapes.
        /// </summary>
        public static void Join(string teamId, Action<Result<TeamData>> callback)
        {
            CustomQuery<string> query = new CustomQuery<string>(teamId);

            MobileApp.Instance.Post<CustomQuery<string>, TeamData>(TEAM_API + "join/", query, callback);
        }

        public static void Leave(string teamId, Action<Result<TeamData>> callback)
        {
            TeamData team = new TeamData();
            team.Id = teamId;
            MobileApp.Instance.Post<TeamData, TeamData>(TEAM_API + "leave/", team, callback);
        }
    }
}
