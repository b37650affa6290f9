using UnityEngine;
using Bellaria;
using Bellaria.Azure;
using Bellaria.System;
using RaceCentral.Azure.Models;

namespace RaceCentral.Azure
{
    /// <summary>
    /// Sits in the menu scene and logs the device in when the scene starts: the answer initializes
    /// RaceCentralClient (which connects SignalR) and PlayerProgression, DataUtils loads the saved
    /// PlayerData into PlayerProgression, then OnPlayerLogin is raised.
    /// </summary>
    public class LoginManager : MonoBehaviour
    {
        private const string LOGIN_API = "player/login/";

        /// <summary>
        /// PlayerPrefs key of the id this install logs in with, drawn on the first login.
        /// </summary>
        private const string DEVICE_ID_KEY = "DEVICE_ID";

        public delegate void PlayerLoginHandler(LoginPlayerResult value);
        /// <summary>
        /// Raised after each login, once CurrentPlayer, Config and PlayerProgression are set.
        /// </summary>
        public static event PlayerLoginHandler OnPlayerLogin;

        void Start()
        {
            Login();
        }

        /// <summary>
        /// Posts the device info with this install's id; the backend finds or creates its player.
        /// </summary>
        public void Login()
        {
            string deviceId = PlayerPrefs.GetString(DEVICE_ID_KEY);
            if (string.IsNullOrEmpty(deviceId))
            {
                deviceId = Utilities.GenerateId();
                PlayerPrefs.SetString(DEVICE_ID_KEY, deviceId);
            }
            DeviceInfo device = Utilities.GenerateDeviceInfo();
            device.UniqueId = deviceId;

            MobileApp.Instance.Post<DeviceInfo, LoginPlayerResult>(LOGIN_API, device, OnLogin);
        }

        /// <summary>
        /// The saved data is loaded on the first login of the session only; a later login (after a
        /// soft reset) keeps the progression already in memory.
        /// </summary>
        void OnLogin(Result<LoginPlayerResult> result)
        {
            if (!result.Success)
            {
                ErrorManager.ShowFatalError(result.Error.Message, "Login failed");
                return;
            }

            LoginPlayerResult login = result.Data;
            MobileApp.Instance.UserId = login.Player.Id;
            bool firstLogin = !PlayerProgression.Initialized;

            RaceCentralClient.Instance.Initialize(login);
            PlayerProgression.Init(login);
            if (firstLogin)
            {
                DataUtils.LoadPlayerData();
            }

            if (OnPlayerLogin != null)
            {
                OnPlayerLogin(login);
            }
        }
    }
}
