// The first-time flow: setup (ninja, name) and the tutorial hole's steps on to the main menu.
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class SetupTests
{
    static void Do(params string[] lines) { foreach (var line in lines) Program.Run(line); Host.Run(0.5f); }
    static string Master() { var m = Game.Find<MasterPopupController>(); return m ? m.GetComponentInChildren<TMPro.TextMeshProUGUI>().text : ""; }
    const string Continue = "call MasterPopupController.ContinueButton";

    [Fact]
    public void NewPlayerPicksNinjaAndNameWhichAreSaved()
    {
        Game.Start();
        Do(Continue, "call NinjaSelectController:1.OnMouseUp", "type Al", Continue);
        Assert.Contains("tad short", Master());
        Do("call MasterPopupController.BackButton");
        Assert.Contains("choose your ninja", Master());
        Do("call NinjaSelectController:1.OnMouseUp", "type Kiyomi", Continue);
        Assert.Contains("ready for your first game", Master());

        string name = null, skinInstance = null, skin = null;
        PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest(), r => name = r.PlayerProfile.DisplayName, null);
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => skinInstance = r.Data["CurrentSkin"].Value, null);
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), r => skin = r.Inventory.Single(i => i.ItemInstanceId == skinInstance).ItemId, null);
        Assert.Equal(("Kiyomi", "NinjaFemale"), (name, skin));
    }

    [Fact]
    public void TutorialStepsAdvanceOnThePlayersActionsToTheMainMenu()
    {
        Game.Start();
        Do(Continue, "call NinjaSelectController:1.OnMouseUp", "type Tomoe", Continue, Continue);
        Host.Run(8);   // the hole's fly-by
        Assert.Contains("Welcome to Ninja Golf, Tomoe-san", Master());
        Assert.Equal("NinjaFemale", GamePlayerManager.LocalPlayer.CurrentSkinName);
        var steps = new (string[] input, string next)[]
        {
            (new[] { Continue }, "rotate your aim"),
            (new[] { Continue }, "rotate your aim"),   // a step moves on only on what it asks
            (new[] { "mouse down 300 300", "mouse move 400 300", "mouse up 400 300" }, "aerial view"),
            (new[] { "key down Space", "key up Space" }, "rotate your shot again"),
            (new[] { "mouse down 400 300", "mouse move 300 300", "mouse up 300 300" }, "Tap here once again"),
            (new[] { "key down Space", "key up Space" }, "Pull down here"),
            (new[] { "mouse down 640 500", "mouse move 640 300", "mouse move 640 80", "mouse up 640 80" }, ""),
        };
        foreach (var (input, next) in steps)
        {
            Do(input);
            Assert.Contains(next, Master());
        }
        var player = GamePlayerManager.LocalPlayer;
        for (int i = 0; i < 20 && player.GameMode != NinjaGameMode.Running; i++)
            Host.Run(0.5f);
        Assert.Contains("jump by tapping here", Master());
        steps = new (string[] input, string next)[]
        {
            (new[] { "call RunningBehavior.Jump" }, "To attack tap here"),
            (new[] { "call RunningBehavior.PlayAttack" }, "look around"),
            (new[] { "mouse down 1000 300", "mouse move 1100 300", "mouse up 1100 300" }, "left half of your device to run"),
            (new[] { "mouse down 300 300", "mouse move 300 400", "mouse up 300 400" }, "taught you everything"),
        };
        foreach (var (input, next) in steps)
        {
            Do(input);
            Assert.Contains(next, Master());
        }
        Do(Continue);
        Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
        Assert.False(Game.SceneLoaded(MainController.TutorialSceneName));
        Assert.Null(Game.Find<GamePlayerManager>());
    }
}
