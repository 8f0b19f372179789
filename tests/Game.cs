// Starts the game for a test as the Launcher does: a fresh device folder, the scene table, the
// first scene, then frames. Script exceptions fail the test. Also the steps several tests take.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    // The device folders, under one root; a run first removes those of runs over an hour old.
    static string root;

    public static string Start(string folder = null, bool online = true)
    {
        Environment.SetEnvironmentVariable("NINJAGOLF_THROW", "1");
        if (root == null)
        {
            root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ninjagolf-tests")).FullName;
            foreach (var old in Directory.GetDirectories(root).Where(d => Directory.GetLastWriteTimeUtc(d) < DateTime.UtcNow.AddHours(-1)))
                Directory.Delete(old, true);
        }
        folder ??= Path.Combine(root, Guid.NewGuid().ToString("N"));
        Host.Reset(folder);
        // A new start is a new process: the game's statics start over.
        PlayFabManager.IsNewPlayer = false;
        MainController.IsDailyChallengeAttempt = false;
        DataStore.LocalPlayerData = new PlayerData();
        SceneTable.Register();
        if (!online)
            Host.Reachability = NetworkReachability.NotReachable;
        SceneManager.LoadScene(0);
        Host.Run(3);
        return folder;
    }

    // A device that has an account already: the first start creates it (then `between`, as that player), the second finds it.
    public static string StartReturningPlayer(Action between = null)
    {
        var folder = Start();
        between?.Invoke();
        Host.Run(0.5f);
        Start(folder);
        return folder;
    }

    // Test hole n (par 4, 355 yards) of Bamboo Bend from the menu, then that many seconds.
    public static GamePlayer Hole(int hole = 1, float seconds = 1, int wind = 5)
    {
        var main = Find<MainController>();
        main.SetCourseInfo(0, hole, "Bamboo Bend", 4, wind, 90);
        MainMenuController.HoleScenePath = "Scenes/GolfHoles/TestHole" + hole;
        main.StartGame();
        Host.Run(seconds);
        return GamePlayerManager.LocalPlayer;
    }

    // The local player's ball put in the cup after that many strokes; GameOver follows 2 s later.
    public static GamePlayer Sink(int strokes, int kills = 0)
    {
        var player = GamePlayerManager.LocalPlayer;
        player.GameStats.Strokes = strokes;
        player.GameStats.NinjasKilled = kills;
        player.Ball.SetLocation(Find<HoleController>().HoleLocation);
        Host.Run(2.1f);
        Assert.True(player.IsGameOver);
        return player;
    }

    public static bool SceneLoaded(string name)
    {
        return Enumerable.Range(0, SceneManager.sceneCount).Any(i => SceneManager.GetSceneAt(i).name == name);
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    public static object Call(string target, params string[] args)
    {
        return Program.Call(target, args);
    }

    // Launcher lines (one per line, e.g. "mouse down 300 300") or a "Type.Method" call with its args; then frames.
    public static void Do(string call, float wait = 1, params string[] args)
    {
        if (call.Contains(' '))
            foreach (var line in call.Split('\n'))
                Program.Run(line);
        else
            Call(call, args);
        Host.Run(wait);
    }

    public static void Key(KeyCode key) => Do("key down " + key + "\nkey up " + key, 0);

    // What the game writes to the console (its log, the backend's and the server's messages) while the action runs.
    public static string Output(Action action)
    {
        var (saved, output) = (Console.Out, new StringWriter());
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(saved); }
        return output.ToString();
    }
}
