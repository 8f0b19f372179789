// Starts the game for a test as the Launcher does: a fresh device folder, the scene table, the
// first scene, then frames. Script exceptions fail the test.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    public static string Start(string folder = null, bool online = true)
    {
        Environment.SetEnvironmentVariable("NINJAGOLF_THROW", "1");
        folder = folder ?? Path.Combine(Path.GetTempPath(), "ninjagolf-test-" + Guid.NewGuid().ToString("N"));
        Host.Reset(folder);
        // A new start is a new process: the game's statics start over.
        PlayFabManager.IsNewPlayer = false;
        DataStore.LocalPlayerData = new PlayerData();
        SceneTable.Register();
        if (!online)
            Host.Reachability = NetworkReachability.NotReachable;
        SceneManager.LoadScene(0);
        Host.Run(3);
        return folder;
    }

    // A device that has an account already: the first start creates it, the second finds it.
    public static string StartReturningPlayer()
    {
        var folder = Start();
        Start(folder);
        return folder;
    }

    public static bool SceneLoaded(string name)
    {
        return Enumerable.Range(0, SceneManager.sceneCount).Any(i => SceneManager.GetSceneAt(i).name == name);
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static object Call(string target, params string[] args)
    {
        return Program.Call(target, args);
    }
}
