using System.Linq;
using NGCore.Data;
using Xunit;

public class BootTests
{
    [Fact]
    public void NewDeviceLogsInAndGoesToFirstTimeSetup()
    {
        Game.Start();
        Assert.True(PlayFabManager.IsNewPlayer);
        Assert.StartsWith("GuestNinja", PlayFabManager.DisplayName);
        Assert.True(Game.SceneLoaded(MainController.FirstTimeSetupSceneName));
    }

    [Fact]
    public void ReturningPlayerLandsOnHomeScreenWithCatalogAndClubs()
    {
        Game.StartReturningPlayer();
        var inv = DataStore.LocalPlayerData.Inventory;   // this start's inventory, joined to the catalog it loaded
        Assert.Equal(new[] { ClubType.Driver, ClubType.Wood, ClubType.Iron, ClubType.Wedge, ClubType.NinjaIron, ClubType.Putter },
            new[] { inv.CurrentDriver, inv.CurrentWood, inv.CurrentIron, inv.CurrentWedge, inv.CurrentNinjaIron, inv.CurrentPutter }.Select(c => c.CatalogData.ClubType));
        Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
        Assert.NotNull(Game.Find<HomeScreenController>());
        Assert.Contains(PlayFabManager.DisplayName, Program.Screen());
    }

    [Fact]
    public void OfflineShowsConnectionErrorAndRestartLogsInAgainWithOneInventory()
    {
        Game.Start(online: false);
        Assert.NotNull(Game.Find<ConnectionErrorPopupController>());
        Assert.False(Game.SceneLoaded(MainController.FirstTimeSetupSceneName));
        UnityEngine.Host.Reachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
        Game.Call("ConnectionErrorPopupController.Restart");
        UnityEngine.Host.Run(3);
        Assert.Null(Game.Find<ConnectionErrorPopupController>());
        Assert.True(Game.SceneLoaded(MainController.FirstTimeSetupSceneName));
        // The connection lost after a login: the restart's login loads the inventory in place of the last one's.
        UnityEngine.Host.Reachability = UnityEngine.NetworkReachability.NotReachable;
        UnityEngine.Host.Run(6);
        UnityEngine.Host.Reachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
        Game.Call("ConnectionErrorPopupController.Restart");
        UnityEngine.Host.Run(3);
        var inv = DataStore.LocalPlayerData.Inventory;
        Assert.Equal((6, 1, 1), (inv.Clubs.Count, inv.Chests.Count, inv.Weapons.Count));
    }
}
