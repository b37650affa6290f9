using System;
using System.Diagnostics;
using System.Threading;
using Bellaria.Azure;
using Newtonsoft.Json.Linq;
using RaceCentral.Azure;
using UnityEngine;
using Xunit;

/// <summary>
/// A fresh world and session state with GameServer in-process on a free loopback port, which
/// MobileApp.CurrentServerAddress points at; Dispose closes the SignalR link and stops the server.
/// </summary>
public sealed class BackendServer : IDisposable
{
    /// <summary>
    /// Spare pool threads for the HTTP stand-ins and the server while a test runs frames.
    /// </summary>
    static BackendServer()
    {
        ThreadPool.SetMinThreads(8, 8);
    }

    public BackendServer()
    {
        PlayerLoop.Reset();
        // ProgressionUnlocks reads PlayerProgression.Levels when first touched, so its tables are
        // only cleared once an earlier login has filled them.
        if (PlayerProgression.Initialized)
        {
            PlayerProgression.Initialized = false;
            ProgressionUnlocks.CarUnlocks.Clear();
            ProgressionUnlocks.StreetClassUnlocks.Clear();
            ProgressionUnlocks.RallyClassUnlocks.Clear();
            ProgressionUnlocks.RaceClassUnlocks.Clear();
            ProgressionUnlocks.TrackeditorClassUnlocks.Clear();
        }
        PlayerProgression.DeliveryCache.Clear();
        MobileApp.Instance.UserId = null;

        Server = GameServer.Server.Start(GameServer.Server.FreePort());
        MobileApp.CurrentServerAddress = Server.Address;
    }

    /// <summary>
    /// The running server; Server.Store holds what it keeps (Players, Devices, StatsChanges...).
    /// </summary>
    public GameServer.Server Server { get; private set; }

    /// <summary>
    /// The menu scene's login object: RaceCentralClient and LoginManager, whose Start logs in.
    /// </summary>
    public static GameObject LoginObject()
    {
        GameObject client = new GameObject("RaceCentral");
        client.AddComponent<RaceCentralClient>();
        client.AddComponent<LoginManager>();
        return client;
    }

    /// <summary>
    /// Builds the login object and runs frames until the login is done and SignalR is connected.
    /// </summary>
    public GameObject Login()
    {
        GameObject client = LoginObject();
        bool loggedIn = false;
        LoginManager.PlayerLoginHandler handler = result => loggedIn = true;
        LoginManager.OnPlayerLogin += handler;
        bool done = RunFramesUntil(() => loggedIn && SignalR.IsConnected);
        LoginManager.OnPlayerLogin -= handler;
        if (!done)
        {
            throw new TimeoutException("The login did not finish.");
        }
        return client;
    }

    /// <summary>
    /// Runs 60 fps frames until the condition holds (true) or the seconds of real time pass
    /// (false). Each frame waits 4 ms of real time, so game time runs about four times as fast as
    /// real time: a 6 s game timer still leaves the HTTP workers about 1.5 s.
    /// </summary>
    public static bool RunFramesUntil(Func<bool> condition, double seconds = 10)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            PlayerLoop.RunFrame(1f / 60f);
            Thread.Sleep(4);
        }
        return true;
    }

    /// <summary>
    /// Sets a value of the logged-in player on the server and sends its player update.
    /// </summary>
    public void Push(string key, JToken value)
    {
        JObject stored = Server.Store.Players[RaceCentralClient.CurrentPlayer.Id];
        stored[key] = value;
        Server.Hub.Send((string)stored["Id"], "PlayerUpdated", stored);
    }

    /// <summary>
    /// RunFramesUntil that fails the test when the condition is not reached in time.
    /// </summary>
    public static void Until(Func<bool> condition, double seconds = 10)
    {
        Assert.True(RunFramesUntil(condition, seconds), "Not reached.");
    }

    public void Dispose()
    {
        SignalR.Instance.Disconnect();
        Server.Stop();
    }
}
