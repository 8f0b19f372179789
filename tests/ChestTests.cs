using System;
using System.Linq;
using NGCore.Data;
using UnityEngine;
using Xunit;

// A returning player starts with a Wooden Chest (15 minutes) and 20 gems; a White Belt Chest (free, 4 rewards) can be bought.
public class ChestTests
{
    static void Buy(string chest)
    {
        DataStore.ChestCatalog.TryGetItemById(chest, out Chest c);
        Game.Find<PlayFabManager>().PurchaseChest(c);
        Host.Frame();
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
        Assert.Contains("ChestSlot0/Locked/TimeToUnlock [ChestSlotController]: 15M", Program.Screen());
        // A chest with CustomData but no saved slot gets a free slot and saves it.
        chest.CustomData.Remove("ChestSlot");
        Game.Do("MainMenuController.GoToHomeScreen");
        Assert.Equal("0", chest.CustomData["ChestSlot"]);

        Game.Do("HomeScreenController.ChestButton", 1, "0");
        Assert.Matches(@"ChestSlot0/Unlocking/TimeLeft \[ChestSlotController\]: 1[34]M", Program.Screen());   // 15 minutes, less the real time passed
        Game.Start(folder);
        Assert.Matches(@"ChestSlot0/Unlocking/Gems \[ChestSlotController\]: 1[34]\b", Program.Screen());
    }

    [Fact]
    public void GemsFinishAnUnlockAndOpenTheChestUnlessTheyAreShort()
    {
        var folder = Game.StartReturningPlayer();
        Game.Do("HomeScreenController.ChestButton", 1, "0");
        Game.Do("HomeScreenController.ChestButton", 1, "0");
        Assert.Contains("Spend 14 Gems", Program.Screen());
        Game.Do("FinishUnlockPopupController.SpendGemsButton");
        Assert.True(Game.SceneLoaded(MainController.ChestScreenSceneName));
        Assert.Equal(6, DataStore.LocalPlayerData.Gems);

        Buy("WoodenChest");
        Game.Start(folder);
        Assert.Equal(7, DataStore.LocalPlayerData.Gems);
        Game.Do("HomeScreenController.ChestButton", 1, "0");
        Game.Do("HomeScreenController.ChestButton", 1, "0");
        Game.Do("FinishUnlockPopupController.SpendGemsButton");
        Assert.Null(Game.Find<FinishUnlockPopupController>());
        Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
        Assert.Equal(7, DataStore.LocalPlayerData.Gems);
        Assert.Matches(@"ChestSlot0/Unlocking/Gems \[ChestSlotController\]: 1[34]\b", Program.Screen());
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
        Game.Do("ChestController.Opened");
        Assert.Equal(4, Game.All<ChestCardController>().Length);
        Assert.Equal(gold + 50, DataStore.LocalPlayerData.Gold);
        Game.Do("ChestScreenController.CollectButton");
        // The enemy chest, earned by kills, opens from its button; its Katana shards add to the White Belt Chest's.
        Earn(0, 10);
        Game.Do("EnemyChestButtonController.OpenChest");
        Game.Do("ChestController.Opened");
        var katana = DataStore.LocalPlayerData.Inventory.Shards.Where(s => s.InstanceData.ItemId == "KatanaShard");
        Assert.Equal(7, Assert.Single(katana).InstanceData.RemainingUses);

        Game.Do("ChestCardController:3.EndAnimation");
        Assert.Contains("CollectButton/Text [ChestScreenController]: Collect", Program.Screen());
        Game.Do("ChestScreenController.CollectButton");
        Assert.NotNull(Game.Find<HomeScreenController>());
        // Its timer runs until gems reset it.
        Assert.Matches(@"EnemyChest/TimeRemaining \[EnemyChestButtonController\]: \d\d:", Program.Screen());
        Game.Do("EnemyChestButtonController.OnGemResetButtonClicked");
        Assert.Contains("EnemyChest/Slider/Progress [EnemyChestButtonController]: 0/10", Program.Screen());
    }

    [Fact]
    public void StarAndEnemyChestsShowProgressOpenWhenEarnedAndResetWithGems()
    {
        Game.StartReturningPlayer();
        Earn(8, 3);
        Assert.Contains("StarChest/TimeRemaining [StarChestButtonController]: Ready For Unlock", Program.Screen());
        Assert.Contains("EnemyChest/Slider/Progress [EnemyChestButtonController]: 3/10", Program.Screen());
        Game.Do("StarChestButtonController.OpenChest");
        Game.Do("ChestController.Opened");
        Game.Do("ChestScreenController.CollectButton");
        Assert.Matches(@"StarChest/TimeRemaining \[StarChestButtonController\]: 01:5[89]:", Program.Screen());
        Assert.Contains("StarChest/GemReset/gemCostText [GemResetButton]: x24", Program.Screen());
        Assert.Equal(25, DataStore.LocalPlayerData.Gems);
        Game.Do("StarChestButtonController.OnGemResetButtonClicked");
        Assert.Equal(1, DataStore.LocalPlayerData.Gems);
        Assert.Contains("StarChest/Slider/Progress [StarChestButtonController]: 0/8", Program.Screen());
    }

    [Fact]
    public void WhileAnUnlockedChestOpensItsSlotEmptiesAndAnotherChestCanStartUnlocking()
    {
        Game.StartReturningPlayer();
        Buy("WhiteBeltChest");
        Game.Do("MainMenuController.GoToHomeScreen");
        Game.Do("HomeScreenController.ChestButton", 1, "0");
        var unlocking = DataStore.LocalPlayerData.Inventory.Chests[0].InstanceData.CustomData;
        var next = DataStore.LocalPlayerData.Inventory.Chests[1].InstanceData;
        unlocking["UnlockedTime"] = (long.Parse(unlocking["UnlockedTime"].Split('.')[0]) - 15 * 60000).ToString();
        Game.Do("HomeScreenController.ChestButton", 0.1f, "0");
        Assert.False(Game.Find<HomeScreenController>().chestsObjs[0].GetComponent<UnityEngine.UI.Button>().interactable);
        Game.Do("HomeScreenController.ChestButton", 1, "1");
        Assert.Equal("true", next.CustomData["Unlocking"]);
        Assert.True(Game.SceneLoaded(MainController.ChestScreenSceneName));
    }

    [Fact]
    public void APaidTourGoesThroughMatchmakingToTheGolfGame()
    {
        Game.StartReturningPlayer();
        Game.Do("HomeScreenController.PlayNinjaGolfButton");
        Assert.Contains("Belt/beltNameText [TourBeltController]: Bamboo Valley", Program.Screen());
        Assert.Contains("Belt/beltTourNumberText [TourBeltController]: Tour 1\n", Program.Screen());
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
        Game.Do("HomeScreenController.PlayNinjaGolfButton");
        Assert.Contains("Make par on Bamboo Bend", Program.Screen());
        Assert.Matches(@"Time Left: \d\d:\d\d:\d\d", Program.Screen());
        Game.Call("MainMenuController.StartDailyChallenge");
        Host.Run(0.5f);
        Assert.True(Game.SceneLoaded(MainController.MatchmakingSceneName));
        PlayFabManager.ReloadUserReadOnlyData(null);
        Host.Run(0.1f);
        Assert.Equal(2, DataStore.LocalPlayerData.DailyChallengeTicketCount);
    }

    [Fact]
    public void TheDailyChallengeTimerTellsALaterListenerWhenItRunsOut()
    {
        Game.StartReturningPlayer();
        int expired = 0;
        Action listener = () => expired++;
        Timers.OnDailyChallengeTimerExpiredEvent += listener;
        Timers.DailyChallengeTimer.TimeRemaining = 0.05f;
        Host.Run(0.1f);
        Timers.OnDailyChallengeTimerExpiredEvent -= listener;
        Assert.Equal(1, expired);
    }

    [Fact]
    public void AFailedStartBringsTheHomeScreenBack()
    {
        Game.StartReturningPlayer();
        var menu = Game.Find<MainMenuController>();
        Game.Do("HomeScreenController.PlayNinjaGolfButton");
        menu.PayForTour(new Resort { ID = 99 });
        Host.Run(1);
        Assert.NotNull(Game.Find<HomeScreenController>());
        Assert.Null(Game.Find<TourBeltController>());
        for (int i = 0; i < 3; i++)
            CloudScriptFunctions.StartDailyChallenge(r => { }, () => { });
        menu.StartDailyChallenge();
        Host.Run(1);
        Assert.NotNull(Game.Find<HomeScreenController>());
        Assert.DoesNotContain("Loading...", Program.Screen());
        Assert.False(Game.SceneLoaded(MainController.MatchmakingSceneName));
    }
}
