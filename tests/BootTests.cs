using System.Linq;
using NGCore.Data;
using Xunit;

public class BootTests
{
    [Fact]
    public void NewDeviceLogsInAndGoesToFirstTimeSetup()
    {
        Game.Start();
        Assert.True(PlayFabManager.IsLoggedIn);
        Assert.True(PlayFabManager.IsNewPlayer);
        Assert.StartsWith("GuestNinja", PlayFabManager.DisplayName);
        Assert.True(Game.SceneLoaded(MainController.FirstTimeSetupSceneName));
    }

    [Fact]
    public void ReturningPlayerLandsOnHomeScreenWithCatalogAndClubs()
    {
        Game.StartReturningPlayer();
        Assert.NotEmpty(DataStore.ClubCatalog.Items);
        var inventory = DataStore.LocalPlayerData.Inventory;
        Assert.NotNull(inventory.CurrentDriver);
        Assert.NotNull(inventory.CurrentPutter);
        Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
        Assert.NotNull(Game.Find<HomeScreenController>());
        Assert.Contains(PlayFabManager.DisplayName, Program.Screen());
    }

    [Fact]
    public void OfflineShowsConnectionErrorAndRestartReloadsFirstScene()
    {
        Game.Start(online: false);
        Assert.NotNull(Game.Find<ConnectionErrorPopupController>());
        Assert.False(Game.SceneLoaded(MainController.FirstTimeSetupSceneName));
        UnityEngine.Host.Reachability = UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork;
        Game.Call("ConnectionErrorPopupController.Restart");
        UnityEngine.Host.Run(3);
        Assert.Null(Game.Find<ConnectionErrorPopupController>());
        Assert.True(Game.SceneLoaded(MainController.FirstTimeSetupSceneName));
    }
}
