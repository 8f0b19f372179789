// The scene table: what each scene the game loads holds, in place of Unity's scene and prefab
// files. Each scene builds its root objects with the components the scripts find there; fields
// that Unity would fill from the scene are set here, the rest get the stand-in's blank placeholders.
using System;
using System.Reflection;
using UnityEngine;

public static partial class SceneTable
{
    static bool registered;

    public static void Register()
    {
        if (registered)
            return;
        registered = true;
        Host.AddScene(MainController.BootSceneName, Boot);
        Host.AddScene(MainController.MainMenuSceneName, MainMenu);
        Host.AddScene(MainController.GolfGameSceneName, GolfGame);
        for (int hole = 1; hole <= 3; hole++)
        {
            int number = hole;
            Host.AddScene("TestHole" + number, () => Hole(number));
        }
        Host.AddScene(MainController.ChestScreenSceneName, ChestScreen);
        Host.AddScene(MainController.MatchmakingSceneName, Matchmaking);
        Host.AddScene(MainController.FirstTimeSetupSceneName, FirstTimeSetup);
        Host.AddScene(MainController.TutorialSceneName, TutorialHole);
        Prefabs();
    }

    // The first scene: it stays loaded while the others come and go.
    static void Boot()
    {
        Root("MainController", typeof(MainController), typeof(GameFinishController));
        Root("PlayFabManager", typeof(PlayFabManager));
        Root("IAP", typeof(IAP));
        Root("Timers", typeof(Timers));
        Root("ConnectionCheck", typeof(ConnectionCheck));
        Root("LeaderboardData", typeof(LeaderboardData));
        var loading = Root("LoadingUI", typeof(LoadingUI));
        var error = Child(loading, "ConnectionErrorPopup", typeof(ConnectionErrorPopupController));
        Child(error, "Message", typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>().text = "No connection. Please check your network and restart.";
        error.SetActive(false);
        Set(loading.GetComponent<LoadingUI>(), "connectionErrorPopup", error);
        foreach (var popup in new[] { "golfIntroPopup", "runIntroPopup", "dailyChallengeInfoPopup" })
            Set(loading.GetComponent<LoadingUI>(), popup, Inactive(Child(loading, popup)));
    }

    static void Prefabs()
    {
        MenuPrefabs();
        ChestPrefabs();
        GolfPrefabs();
        RunningPrefabs();
        HoleOutPrefabs();
        MultiplayerPrefabs();
    }

    public static GameObject Root(string name, params Type[] components)
    {
        var go = new GameObject(name);
        foreach (var type in components)
            go.AddComponent(type);
        return go;
    }

    public static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = Root(name, components);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    // Sets a serialized field as the scene file would.
    public static void Set(object component, string field, object value)
    {
        for (var type = component.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (info != null)
            {
                info.SetValue(component, value);
                return;
            }
        }
        throw new MissingFieldException(component.GetType().Name, field);
    }
}
