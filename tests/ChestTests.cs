using System.Linq;
using NGCore.Data;
using UnityEngine;
using Xunit;

// A returning player starts with a Wooden Chest (15 minutes) and 20 gems; a White Belt Chest (free, 3 rewards) can be bought.
public class ChestTests
{
    static string Screen => Program.Screen();

    static void Tap(string target, params string[] args)
    {
        Game.Call(target, args);
        Host.Run(1);
    }

    static void Buy(string chest)
    {
        DataStore.ChestCatalog.TryGetItemById(chest, out Chest c);
        Game.Find<PlayFabManager>().PurchaseChest(c);
    }

    static void Earn(int stars, int kills)
    {
        CloudScriptFunctions.GiveStars(stars, r => { }, () => { });
        CloudScriptFunctions.UpdateKillChest(kills, r => { }, () => { });
        PlayFabManager.ReloadUserReadOnlyData(null);
        PlayFabManager.GetStarEnemyChest(() => { });
        Host.Run(0.1f);
    }

    [Fact]
    public void ChestsFillTheSlotsAndAnUnlockCountsDownAcrossStarts()
    {
        var folder = Game.StartReturningPlayer();
        var chest = DataStore.LocalPlayerData.Inventory.Chests[0].InstanceData;
        Assert.Equal("0", chest.CustomData["ChestSlot"]);
        Assert.Contains("ChestSlot0/Locked/TimeToUnlock [ChestSlotController]: 15M", Screen);
        // A chest with CustomData but no saved slot gets a free slot and saves it.
        chest.CustomData.Remove("ChestSlot");
        Tap("MainMenuController.GoToHomeScreen");
        Assert.Equal("0", chest.CustomData["ChestSlot"]);

        Tap("HomeScreenController.ChestButton", "0");
        Assert.Contains("ChestSlot0/Unlocking/TimeLeft [ChestSlotController]: 14M 5", Screen);
        Game.Start(folder);
        Assert.Contains("ChestSlot0/Unlocking/Gems [ChestSlotController]: 14", Screen);
    }

    [Fact]
    public void GemsFinishAnUnlockAndOpenTheChestUnlessTheyAreShort()
    {
        var folder = Game.StartReturningPlayer();
        Tap("HomeScreenController.ChestButton", "0");
        Tap("HomeScreenController.ChestButton", "0");
        Assert.Contains("Spend 14 Gems", Screen);
        Tap("FinishUnlockPopupController.SpendGemsButton");
        Assert.True(Game.SceneLoaded(MainController.ChestScreenSceneName));
        Assert.Equal(6, DataStore.LocalPlayerData.Gems);

        Buy("WoodenChest");
        Game.Start(folder);
        Assert.Equal(7, DataStore.LocalPlayerData.Gems);
        Tap("HomeScreenController.ChestButton", "0");
        Tap("HomeScreenController.ChestButton", "0");
        Tap("FinishUnlockPopupController.SpendGemsButton");
        Assert.Null(Game.Find<FinishUnlockPopupController>());
        Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
        Assert.Equal(7, DataStore.LocalPlayerData.Gems);
        Assert.Contains("ChestSlot0/Unlocking/Gems [ChestSlotController]: 14", Screen);
    }

    [Fact]
    public void AnOpenedChestDealsItsRewardsAndCollectGoesBackToTheMenu()
    {
        Game.StartReturningPlayer();
        Buy("WhiteBeltChest");
        int gold = DataStore.LocalPlayerData.Gold;
        Game.Find<MainController>().TransitionToChestScreen(1);
        Host.Run(1);
        Assert.True(Game.Find<ChestController>().GetComponent<Animator>().GetBool("Open"));
        Tap("ChestController.Opened");
        Assert.Equal(3, Object.FindObjectsOfType<ChestCardController>().Length);
        Assert.Equal(gold + 50, DataStore.LocalPlayerData.Gold);
        // The enemy chest's Katana shards add to the White Belt Chest's.
        Earn(0, 10);
        Game.Find<MainController>().TransitionToChestScreen(MainController.ChestType.ENEMY);
        Host.Run(1);
        Tap("ChestController.Opened");
        var katana = DataStore.LocalPlayerData.Inventory.Shards.Where(s => s.InstanceData.ItemId == "KatanaShard");
        Assert.Equal(7, Assert.Single(katana).InstanceData.RemainingUses);

        Tap("ChestCardController:3.EndAnimation");
        Assert.Contains("CollectButton/Text [ChestScreenController]: Collect", Screen);
        Tap("ChestScreenController.CollectButton");
        Assert.NotNull(Game.Find<HomeScreenController>());
    }

    [Fact]
    public void StarAndEnemyChestsShowProgressOpenWhenEarnedAndResetWithGems()
    {
        Game.StartReturningPlayer();
        Earn(8, 3);
        Assert.Contains("StarChest/TimeRemaining [StarChestButtonController]: Ready For Unlock", Screen);
        Assert.Contains("EnemyChest/Slider/Progress [EnemyChestButtonController]: 3/10", Screen);
        Tap("StarChestButtonController.OpenChest");
        Tap("ChestController.Opened");
        Tap("ChestScreenController.CollectButton");
        Assert.Contains("StarChest/TimeRemaining [StarChestButtonController]: 01:59:", Screen);
        Assert.Contains("StarChest/GemReset/gemCostText [GemResetButton]: x24", Screen);
        Assert.Equal(25, DataStore.LocalPlayerData.Gems);
        Tap("StarChestButtonController.OnGemResetButtonClicked");
        Assert.Equal(1, DataStore.LocalPlayerData.Gems);
        Assert.Contains("StarChest/Slider/Progress [StarChestButtonController]: 0/8", Screen);
    }

    [Fact]
    public void APaidTourGoesThroughMatchmakingToTheGolfGame()
    {
        Game.StartReturningPlayer();
        Tap("HomeScreenController.PlayNinjaGolfButton");
        Assert.Contains("Belt/beltNameText [TourBeltController]: Bamboo Valley", Screen);
        Game.Call("TourBeltController.BeltClicked");
        Host.Run(0.5f);
        Assert.True(Game.SceneLoaded(MainController.MatchmakingSceneName));
        Host.Run(2);
        Assert.True(Game.SceneLoaded(MainController.GolfGameSceneName));
        Assert.True(Game.SceneLoaded("TestHole1"));
    }

    [Fact]
    public void TheDailyChallengeShowsItsCountdownAndStartsAnAttempt()
    {
        Game.StartReturningPlayer();
        Tap("HomeScreenController.PlayNinjaGolfButton");
        Assert.Contains("Make par at Bamboo Bend on Bamboo Bend", Screen);
        Assert.Matches(@"Time Left: \d\d:\d\d:\d\d", Screen);
        Game.Call("MainMenuController.StartDailyChallenge");
        Host.Run(0.5f);
        Assert.True(Game.SceneLoaded(MainController.MatchmakingSceneName));
        PlayFabManager.ReloadUserReadOnlyData(null);
        Assert.Equal(2, DataStore.LocalPlayerData.DailyChallengeTicketCount);
    }

    [Fact]
    public void AFailedStartBringsTheHomeScreenBack()
    {
        Game.StartReturningPlayer();
        var menu = Game.Find<MainMenuController>();
        Tap("HomeScreenController.PlayNinjaGolfButton");
        menu.PayForTour(new Resort { ID = 99 });
        Host.Run(1);
        Assert.NotNull(Game.Find<HomeScreenController>());
        Assert.Null(Game.Find<TourBeltController>());
        for (int i = 0; i < 3; i++)
            CloudScriptFunctions.StartDailyChallenge(r => { }, () => { });
        menu.StartDailyChallenge();
        Host.Run(1);
        Assert.NotNull(Game.Find<HomeScreenController>());
        Assert.DoesNotContain("Loading...", Screen);
        Assert.False(Game.SceneLoaded(MainController.MatchmakingSceneName));
    }
}
