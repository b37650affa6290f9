using System;
using System.Diagnostics;
using System.Threading;
using Bellaria.Azure;
using RaceCentral.Azure;
using UnityEngine;

/// <summary>
/// A fresh game session against the backend stand-in: the constructor resets the world
/// (PlayerLoop.Reset), the session state the login fills (PlayerProgression, ProgressionUnlocks,
/// MobileApp's signed-in id), starts GameServer in-process on a free loopback port with fresh data
/// and points MobileApp.CurrentServerAddress at it. Dispose closes the SignalR link and stops the
/// server. Use it as "using (BackendServer backend = new BackendServer()) { ... }".
/// </summary>
public sealed class BackendServer : IDisposable
{
    /// <summary>
    /// The test's frame loop holds a pool thread while the HTTP stand-ins and the server work on
    /// the others; a few spare threads keep a busy machine from delaying them.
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
    /// The running server: Server.Store holds what it keeps (Players, Devices, StatsChanges...),
    /// Server.Hub.Send pushes a hub message to a player.
    /// </summary>
    public GameServer.Server Server { get; private set; }

    /// <summary>
    /// Builds the menu scene's login object (RaceCentralClient and LoginManager on "RaceCentral"),
    /// whose Start logs in, and runs frames until the login is done and SignalR is connected.
    /// </summary>
    public GameObject Login()
    {
        GameObject client = new GameObject("RaceCentral");
        client.AddComponent<RaceCentralClient>();
        client.AddComponent<LoginManager>();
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

    public void Dispose()
    {
        SignalR.Instance.Disconnect();
        Server.Stop();
    }
}
