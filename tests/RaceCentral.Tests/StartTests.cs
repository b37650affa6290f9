/*
 * Runs the game's start sequence against the local BackendServer: scene factories are registered,
 * scenes are loaded through SceneManager, and PlayerLoop frames are stepped. RegisterScenes counts
 * every InitScene load in initLoads, so a test can tell whether InitScene ran again. The tests
 * check the login data that reaches PlayerProgression and the client config, that repeated menu
 * loads handle one server push once, that the tutorial flags decide whether the tutorial is
 * created, and that a login with the server stopped ends in the error popup.
 */
using System;
using System.IO;
using Bellaria.Azure;
using Newtonsoft.Json.Linq;
using RaceCentral.Azure;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start as the host runs it: SplashScene, InitScene with a blank tutorial object, MenuScene
/// with the login's object.
/// </summary>
public class StartTests
{
    private int initLoads;

    private void RegisterScenes()
    {
        SceneManager.RegisterScene("SplashScene", () => new GameObject("SplashScene").AddComponent<SplashScene>());
        SceneManager.RegisterScene("InitScene", () =>
        {
            initLoads++;
            GameObject init = new GameObject("InitScene");
            // The object stays inactive until TutorialObject is set, because Unity runs Awake and
            // OnEnable of a component added to an inactive object only when that object is
            // activated.
            init.SetActive(false);
            init.AddComponent<InitScene>().TutorialObject = new GameObject("Tutorial");
            init.SetActive(true);
        });
        SceneManager.RegisterScene("MenuScene", () => BackendServer.LoginObject());
    }

    [Fact]
    public void SplashLoadsInitSceneOnceThenMenuSceneWhoseLoginConnects()
    {
        using BackendServer backend = new BackendServer();
        // Initialized is reset through reflection, so this splash loads InitScene even if an
        // earlier test already ran it.
        typeof(InitScene).GetProperty("Initialized").SetValue(null, false);
        RegisterScenes();
        SceneManager.LoadScene("SplashScene");

        // 170 frames, about 2.8 seconds at 60 fps, run before checking that InitScene loaded once
        // and made the tutorial, and that no client exists yet.
        PlayerLoop.RunFrames(170, 1f / 60f);
        Assert.Equal(1, initLoads);
        Assert.NotNull(GameObject.Find("Tutorial(Clone)"));
        Assert.Null(RaceCentralClient.Instance);

        BackendServer.Until(() => SignalR.IsConnected);
        Assert.Equal("MenuScene", SceneManager.GetActiveScene().name);
        JObject player = backend.Server.Store.Players[RaceCentralClient.CurrentPlayer.Id];
        Assert.Equal((int)player["Coins"], PlayerProgression.Coins);
        Assert.Equal((int)player["Tickets"], PlayerProgression.Tickets);
        Assert.Equal(0, PlayerProgression.CurrentUserLevel);
        Assert.Equal(((JArray)backend.Server.Store.Data["LevelCaps"]).Count, PlayerProgression.Levels.Count);
        Assert.Equal((int)backend.Server.Store.Config["CupEntryFee"], RaceCentralClient.Config.CupEntryFee);
        Assert.True(RaceCentralClient.IsConnected);

        // A second splash load must not load InitScene again.
        SceneManager.LoadScene("SplashScene");
        PlayerLoop.RunFrame(1f / 60f);
        Assert.Equal(1, initLoads);
    }

    [Fact]
    public void AfterSeveralMenuLoadsAPushIsHandledOnceAndAConnectionChangeLogsNoError()
    {
        using BackendServer backend = new BackendServer();
        RegisterScenes();
        int logins = 0, updates = 0;
        LoginManager.PlayerLoginHandler loginHandler = result => logins++;
        RaceCentralClient.PlayerUpdateEventHandler playerHandler = player => updates++;
        LoginManager.OnPlayerLogin += loginHandler;
        RaceCentralClient.OnPlayerUpdateEvent += playerHandler;
        // Console output is captured to look for logged errors. The finally block restores it and
        // removes the static handlers, so they can't count events in later tests.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            for (int i = 1; i <= 3; i++)
            {
                SceneManager.LoadScene("MenuScene");
                // Until runs within each iteration, so the lambda reads i before the loop
                // advances. Each menu load must raise one more login.
                BackendServer.Until(() => logins == i && SignalR.IsConnected);
            }
            backend.Push("Coins", 7);
            BackendServer.Until(() => PlayerProgression.Coins == 7);
            // A further 0.3 seconds run, so any duplicate handling of the push would show up in
            // updates.
            BackendServer.RunFramesUntil(() => false, 0.3);
        }
        finally
        {
            Console.SetOut(console);
            LoginManager.OnPlayerLogin -= loginHandler;
            RaceCentralClient.OnPlayerUpdateEvent -= playerHandler;
        }
        Assert.Equal(1, updates);
        Assert.DoesNotContain("Error:", log.ToString());
    }

    [Fact]
    public void InitSceneSkipsTheTutorialOnlyWhenAllItsFlagsAreSet()
    {
        PlayerLoop.Reset();
        RegisterScenes();
        // Three of the tutorial flags are set and the tutorial is still made; setting the fourth
        // as well means the next load makes none.
        foreach (string key in new[] { "TUTORIAL_DONE", "TUTORIAL_TRACKEDITOR_DONE", "KEY_TUTORIAL_TOUR_PROGRESS_DONE" })
        {
            PlayerPrefs.SetInt(key, 1);
        }
        SceneManager.LoadScene("InitScene");
        Assert.NotNull(GameObject.Find("Tutorial(Clone)"));

        PlayerPrefs.SetInt("KEY_TUTORIAL_TRACK_PUBLISH_DONE", 1);
        SceneManager.LoadScene("InitScene");
        PlayerLoop.RunFrame(1f / 60f);
        Assert.Null(GameObject.Find("Tutorial(Clone)"));
    }

    [Fact]
    public void ALoginThatGetsNoAnswerShowsTheFatalErrorAndRaisesNoLogin()
    {
        using BackendServer backend = new BackendServer();
        // The server is stopped before the login object exists, so the login gets no answer.
        backend.Server.Stop();
        PopupManager popups = Ui.Popups();
        bool loggedIn = false;
        LoginManager.PlayerLoginHandler handler = result => loggedIn = true;
        LoginManager.OnPlayerLogin += handler;
        BackendServer.LoginObject();

        BackendServer.Until(() => PopupManager.instance.IsPopUpOpen);
        // The handler is removed before the asserts, so a failing assert can't leave it attached.
        LoginManager.OnPlayerLogin -= handler;
        Assert.True(popups.NotificationPopup.gameObject.activeSelf);
        Assert.Equal("Login failed", popups.NotificationPopup.HeaderText.text);
        Assert.Equal(popups.ErrorIcon, popups.NotificationPopup.ActiveIcon.sprite);
        Assert.Equal(200, popups.NotificationPopup.GetComponent<RectTransform>().sizeDelta.y);
        Assert.False(loggedIn);
        Assert.False(MobileApp.IsMobileAppConnected);
    }
}
