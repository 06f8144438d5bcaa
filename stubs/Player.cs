// The start (a stand-in for Unity's player, not the engine): does the host's part and no more. It
// opens Scene1 with one GameObject holding KickStartScript, the game's start, and runs frames on a
// fixed step for the seconds given on the command line, or until Application.Quit. The log goes to
// standard output. The tests advance frames and feed input through this same class.
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Game.Tests")]

public static class Player
{
    public const float STEP = 1f / 30f;

    public static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        using (var server = new GameServerStandIn())
        {
            server.PointGameAtMe();
            Boot();
            RunFor(seconds, true);
        }
        Console.WriteLine("Player stopped after " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s");
        return 0;
    }

    /// <summary>A fresh start of the program: no objects, time 0, saved progress under dataPath.</summary>
    public static void Reset(string dataPath)
    {
        Engine.Reset();
        UnityEngine.Purchasing.UnityPurchasing.ApproveNextPurchase = false;
        SupersonicEvents.Reset();
        Facebook.Unity.FB.Reset();
        GooglePlayGames.PlayGamesPlatform.Reset();
        UnityEngine.SceneManagement.SceneManager.active = "Scene1";
        Application.persistentDataPath = dataPath;
        Application.systemLanguage = Application.FromCulture(CultureInfo.CurrentUICulture);
        Application.openedUrls.Clear();
        UnityEngine.Analytics.Analytics.sent.Clear();
        GameAnalyticsSDK.GameAnalytics.sent.Clear();
        GoogleAnalyticsV4.instance.screens.Clear();
    }

    /// <summary>Opens the scene with the game's start on it; the scene's other objects are the caller's.</summary>
    public static GameObject Boot(string scene = "Scene1")
    {
        UnityEngine.SceneManagement.SceneManager.active = scene;
        var kickStart = new GameObject("KickStart");
        kickStart.AddComponent<KickStartScript>();
        return kickStart;
    }

    /// <summary>Called with the scene's name when a scene load completes, to build that scene's objects.</summary>
    public static Action<string> SceneLoaded { set { Engine.sceneLoaded = value; } }

    public static void Frame()
    {
        Engine.Frame(STEP);
        Input.Clear();
    }

    /// <summary>
    /// Runs frames for the given seconds, or until Application.Quit; in real time, each frame waits
    /// out its step, as a device does (an HTTP answer needs that time to come).
    /// </summary>
    public static void RunFor(float seconds, bool realTime = false)
    {
        for (int frames = (int)Math.Ceiling(seconds / STEP - 1e-3); frames > 0 && !Application.quitRequested; frames--)
        {
            Frame();
            if (realTime) System.Threading.Thread.Sleep((int)(STEP * 1000));
        }
    }

    public static bool QuitRequested { get { return Application.quitRequested; } }

    public static void PressKey(KeyCode key)
    {
        Input.keysDown.Add(key);
        Frame();
    }

    public static void MouseDown(Vector3 position)
    {
        Input.mousePosition = position;
        Input.buttonsDown.Add(0);
        Frame();
    }

    public static void MouseUp(Vector3 position)
    {
        Input.mousePosition = position;
        Input.buttonsUp.Add(0);
        Frame();
    }

    public static void MoveMouse(Vector3 position) { Input.mousePosition = position; }
}
