// The first-time flow: setup (ninja, name) and the tutorial hole's steps on to the main menu.
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class SetupTests
{
    // Each input, then the master's next line
    static void Walk((string input, string next)[] steps)
    {
        foreach (var (input, next) in steps)
        {
            Game.Do(input, 0.5f);
            Assert.Contains(next, Master());
        }
    }

    static string Master() { var m = Game.Find<MasterPopupController>(); return m ? m.GetComponentInChildren<TMPro.TextMeshProUGUI>().text : ""; }
    const string Continue = "call MasterPopupController.ContinueButton\n", Pick = "call NinjaSelectController:1.OnMouseUp\n";

    [Fact]
    public void NewPlayerPicksNinjaAndNameWhichAreSaved()
    {
        Game.Start();
        Game.Do(Continue + Pick + "type Al\n" + Continue, 0.5f);
        Assert.Contains("tad short", Master());
        Game.Do("MasterPopupController.BackButton", 0.5f);
        Assert.Contains("choose your ninja", Master());
        Game.Do(Pick + "type Kiyomi\n" + Continue, 0.5f);
        Assert.Contains("ready for your first game", Master());

        string name = null, skinInstance = null, skin = null;
        PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest(), r => name = r.PlayerProfile.DisplayName, null);
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => skinInstance = r.Data["CurrentSkin"].Value, null);
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), r => skin = r.Inventory.Single(i => i.ItemInstanceId == skinInstance).ItemId, null);
        Host.Frame();
        Assert.Equal(("Kiyomi", "NinjaFemale"), (name, skin));
    }

    [Fact]
    public void TutorialStepsAdvanceOnThePlayersActionsToTheMainMenu()
    {
        Game.Start();
        Game.Do(Continue + Pick + "type Tomoe\n" + Continue, 0.5f);
        Game.Do(Continue, 0.5f);
        Host.Run(8);   // the hole's fly-by
        Assert.Contains("Welcome to Ninja Golf, Tomoe-san", Master());
        Assert.Equal("NinjaFemale", GamePlayerManager.LocalPlayer.CurrentSkinName);
        var steps = new (string input, string next)[]
        {
            (Continue, "rotate your aim"),
            (Continue, "rotate your aim"),   // a step moves on only on what it asks
            ("mouse down 300 300\nmouse move 400 300\nmouse up 400 300", "aerial view"),
            ("key down Space\nkey up Space", "rotate your shot again"),
            ("mouse down 400 300\nmouse move 300 300\nmouse up 300 300", "Tap here once again"),
            ("key down Space\nkey up Space", "Pull down here"),
        };
        Walk(steps);
        Game.Do("mouse down 640 500\nmouse move 640 300\nmouse move 640 80\nmouse up 640 80", 0.5f);
        Assert.Null(Game.Find<MasterPopupController>());   // the master steps aside while the ball flies
        var player = GamePlayerManager.LocalPlayer;
        for (int i = 0; i < 20 && player.GameMode != NinjaGameMode.Running; i++)
            Host.Run(0.5f);
        Assert.Contains("jump by tapping here", Master());
        Walk(new (string input, string next)[]
        {
            ("call RunningBehavior.Jump", "To attack tap here"),
            ("call RunningBehavior.PlayAttack", "look around"),
            ("mouse down 1000 300\nmouse move 1100 300\nmouse up 1100 300", "left half of your device to run"),
            ("mouse down 300 300\nmouse move 300 400\nmouse up 300 400", "taught you everything"),
        });
        Game.Do(Continue, 0.5f);   // the master leaves the player to finish the hole
        Assert.Equal("", Master());
        Assert.True(Game.SceneLoaded(MainController.TutorialSceneName));
        Game.Sink(3);
        Host.Run(8);
        var endGame = Game.Find<EndGameController>();   // the tutorial hole is the first resort's first hole
        Assert.Equal(("Bamboo Bend", 4, 2), (endGame.CourseName, endGame.Par, endGame.ParStars));
        Game.Call("EndGameController.ExitRewardScreen");
        Host.Run(1);
        Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
        Assert.False(Game.SceneLoaded(MainController.TutorialSceneName));
        Assert.Null(Game.Find<GamePlayerManager>());
    }

    [Fact]
    public void AReturningPlayersNameShowsOnTheLoadingScreen()
    {
        var folder = Game.Start();
        string shown = null;
        System.Action allData = () => shown = Game.Find<UnityEngine.UI.InputField>()?.text;   // before the loading screen moves on
        EventManager.OnHasAllData += allData;
        try
        {
            Game.Start(folder);
        }
        finally
        {
            EventManager.OnHasAllData -= allData;
        }
        Assert.Equal(PlayFabManager.DisplayName, shown);
    }
}
