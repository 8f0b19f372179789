// The first-time flow: setup (ninja, name) and the tutorial hole's steps on to the main menu.
using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class SetupTests
{
    static void Tap(string target) { Game.Call(target); Host.Run(0.5f); }
    static string Master() { return Game.Find<MasterPopupController>().GetComponentInChildren<TMPro.TextMeshProUGUI>().text; }

    [Fact]
    public void NewPlayerPicksNinjaAndNameWhichAreSaved()
    {
        Game.Start();
        Tap("MasterPopupController.ContinueButton");
        Tap("NinjaSelectController:1.OnMouseUp");
        Program.Run("type Al");
        Tap("MasterPopupController.ContinueButton");
        Assert.Contains("tad short", Master());
        Tap("MasterPopupController.BackButton");
        Assert.Contains("choose your ninja", Master());
        Tap("NinjaSelectController:1.OnMouseUp");
        Program.Run("type Kiyomi");
        Tap("MasterPopupController.ContinueButton");
        Assert.Contains("ready for your first game", Master());

        string name = null, skinInstance = null, skin = null;
        PlayFabClientAPI.GetPlayerProfile(new GetPlayerProfileRequest(), r => name = r.PlayerProfile.DisplayName, null);
        PlayFabClientAPI.GetUserData(new GetUserDataRequest(), r => skinInstance = r.Data["CurrentSkin"].Value, null);
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), r => skin = r.Inventory.Single(i => i.ItemInstanceId == skinInstance).ItemId, null);
        Assert.Equal("Kiyomi", name);
        Assert.Equal("NinjaFemale", skin);

        Tap("MasterPopupController.ContinueButton");
        Assert.True(Game.SceneLoaded(MainController.TutorialSceneName));
    }
}
