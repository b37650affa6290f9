using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Threading;
using Bellaria.Azure;
using RaceCentral.Azure;
using RaceCentral.Azure.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part for the start, as Unity would do it: builds SplashScene's object, registers the
/// scenes it loads (InitScene with a blank tutorial object, MenuScene with the objects the login
/// needs), runs 60 fps frames in real time and prints the log until the login has connected the
/// hub. It talks to the backend at MobileApp.CurrentServerAddress (RACECENTRAL_SERVER, else the
/// loopback default), so start the backend stand-in first.
/// </summary>
public static class Program
{
    private const float FRAME = 1f / 60f;
    private const double TIME_LIMIT = 20;

    public static int Main(string[] args)
    {
        Debug.Log("Backend: " + MobileApp.CurrentServerAddress);
        // The device's prefs file: the next run logs in as the same player with its saved data.
        PlayerPrefs.FilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "racecentral-example-prefs.json");
        SceneManager.RegisterScene("SplashScene", BuildSplashScene);
        SceneManager.RegisterScene("InitScene", BuildInitScene);
        SceneManager.RegisterScene("MenuScene", BuildMenuScene);
        SignalR.OnConnectionStateChanged += state => Debug.Log("SignalR: " + state);
        LoginManager.OnPlayerLogin += LogLogin;

        SceneManager.LoadScene("SplashScene");
        string scene = null;
        Stopwatch watch = Stopwatch.StartNew();
        while (watch.Elapsed.TotalSeconds < TIME_LIMIT)
        {
            PlayerLoop.RunFrame(FRAME);
            if (scene != SceneManager.GetActiveScene().name)
            {
                scene = SceneManager.GetActiveScene().name;
                Debug.Log("Scene " + scene + " at " + Time.time.ToString("0.00") + " s");
            }
            if (PlayerProgression.Initialized && SignalR.IsConnected)
            {
                // The login has connected the hub: the start is done.
                SignalR.Instance.Disconnect();
                PlayerLoop.RunFrame(FRAME);
                return 0;
            }
            Thread.Sleep((int)(FRAME * 1000));
        }
        if (PopupManager.instance.IsPopUpOpen)
        {
            Debug.Log("Popup: " + PopupManager.instance.NotificationPopup.HeaderText.text + ": " + PopupManager.instance.NotificationPopup.TextField.text);
        }
        Debug.LogError("The start did not finish within " + TIME_LIMIT + " s.");
        return 1;
    }

    private static void BuildSplashScene()
    {
        new GameObject("SplashScene").AddComponent<SplashScene>();
    }

    /// <summary>
    /// The tutorial object is blank: the tutorial itself is not part of the start.
    /// </summary>
    private static void BuildInitScene()
    {
        GameObject init = new GameObject("InitScene");
        init.SetActive(false);
        init.AddComponent<InitScene>().TutorialObject = new GameObject("Tutorial");
        init.SetActive(true);
        Debug.Log("InitScene loaded; tutorial " + (GameObject.Find("Tutorial(Clone)") != null ? "started" : "skipped"));
    }

    private static void BuildMenuScene()
    {
        GameObject soundObject = new GameObject("SoundManager");
        SoundManager sound = soundObject.AddComponent<SoundManager>();
        sound.MusicSource = soundObject.AddComponent<AudioSource>();
        sound.MusicSource.clip = new AudioClip() { name = "Music" };
        sound.SFXSource = soundObject.AddComponent<AudioSource>();
        sound.LevelUpCardClip = new AudioClip() { name = "LevelUpCard" };
        sound.CashRegisterClip = new AudioClip() { name = "CashRegister" };
        RaceCentral.UI.Popup popup = new GameObject("Popup").AddComponent<RaceCentral.UI.Popup>();
        popup.gameObject.AddComponent<RectTransform>();
        popup.HeaderText = new GameObject("Header").AddComponent<Text>();
        popup.TextField = new GameObject("Text").AddComponent<Text>();
        new GameObject("Popups").AddComponent<PopupManager>().NotificationPopup = popup;
        GameObject client = new GameObject("RaceCentral");
        client.AddComponent<RaceCentralClient>();
        client.AddComponent<LoginManager>();
    }

    private static void LogLogin(LoginPlayerResult result)
    {
        Debug.Log("Logged in as " + result.Player.Nickname + " (" + result.Player.Id + "): coins " + PlayerProgression.Coins
                  + ", tickets " + PlayerProgression.Tickets + ", level " + PlayerProgression.CurrentUserLevel
                  + ", league " + PlayerProgression.PlayerCurrentLeague + ", cup entry fee " + RaceCentralClient.Config.CupEntryFee);
    }
}
