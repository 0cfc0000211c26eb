using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the start's scene afresh for a test, on a PlayerPrefs file of its own, and drives the
/// start's command loop the way a player does.
/// </summary>
static class TestScene
{
    public static string PrefsPath;

    /// <summary>A new, empty profile (optionally in an A/B cohort) and the scene built on it.</summary>
    public static void Load(string cohort = null)
    {
        NewProfile();
        if (cohort != null) PlayerPrefs.SetString("VoodooSauce_Cohort", cohort);
        PlayerPrefs.Save();
        Restart();
    }

    public static void NewProfile()
    {
        EngineHost.Reset();
        GameAnalyticsSDK.GameAnalytics.DesignEvents.Clear();
        PrefsPath = Path.Combine(Path.GetTempPath(), "scene-test-" + Guid.NewGuid().ToString("N") + ".json");
        PlayerPrefs.FilePath = PrefsPath;
    }

    /// <summary>Quits and starts again on the same profile, as a player restarting the game.</summary>
    public static void Restart()
    {
        EngineHost.Reset();
        EngineHost.ThrowOnError = true;
        VoodooSauce.ResetForTest();
        UnityEngine.Random.InitState(11);
        PlayerPrefs.FilePath = PrefsPath;
        SceneManager.RegisterScene("Main", SceneBuilder.Build);
        SceneManager.LoadSceneNow("Main");
        EngineHost.Run(0.2f);
    }

    /// <summary>Runs the start on this profile with the given commands and returns what it printed.</summary>
    public static string Start(params string[] commands)
    {
        EngineHost.Reset();
        EngineHost.ThrowOnError = true;
        VoodooSauce.ResetForTest();
        UnityEngine.Random.InitState(11);
        TextReader stdin = Console.In;
        TextWriter stdout = Console.Out;
        var output = new StringWriter();
        try
        {
            Console.SetIn(new StringReader(string.Join("\n", commands) + "\n"));
            Console.SetOut(output);
            Assert.Equal(0, Program.Main(new[] { "--prefs", PrefsPath }));
        }
        finally
        {
            Console.SetIn(stdin);
            Console.SetOut(stdout);
        }
        return output.ToString();
    }

    /// <summary>The first component of that type in the scene, active or not.</summary>
    public static T Find<T>() where T : Component
    {
        return Program.SceneOrder().Select(g => g.GetComponent<T>()).First(c => c != null);
    }

    /// <summary>The lines `show` would print for the texts active in the scene.</summary>
    public static string Shown()
    {
        return string.Join("\n", Program.Shown());
    }

    /// <summary>A fresh scene and a match of that mode started from the lobby's button.</summary>
    public static Hole Play(Action<HoleLobbyManager> button)
    {
        Load();
        button(HoleLobbyManager.Instance);
        EngineHost.Run(6f);
        Assert.True(GameManager.Instance.HasGameStarted);
        return GameManager.Instance.CurrentHole;
    }
}
