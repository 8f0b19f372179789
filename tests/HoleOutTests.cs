using System;
using System.Collections.Generic;
using System.Linq;
using NGCore.Data;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

public class HoleOutTests
{
    [Fact]
    public void HoleOutShowsRewardScreenWithParStarsAndKillsFlyingToTheChests()
    {
        Game.StartReturningPlayer();
        Game.Hole(1, 8, 0);
        Game.Sink(3, kills: 2);
        Host.Run(3.5f);   // the timeline shows the players' rows
        Assert.Contains("VictoryOverlay/Player1/StrokesNumber [VictoryOverlayController]: 3", Program.Screen());
        Assert.Equal(new[] { 0 }, Game.Find<GameFinishController>().winners);   // not the unset rows
        Host.Run(4.5f);   // then the reward screen, whose results slide in
        var end = Game.Find<EndGameController>();
        Assert.Equal((2, 2), (end.ParStars, end.EnemiesKilled));
        Assert.Contains("parText [EndGameResults]: Birdie", Program.Screen());
        Game.Call("EndGameChest.SlideInFinished");   // animation events: enemy chest in, out, then the star chest in
        Host.Run(1);
        Assert.Contains("sliderText [EndGameChest]: " + end.EnemyChest.newValue + "/", Program.Screen());
        Game.Call("EndGameChest.SlideOutFinished");
        Game.Call("EndGameChest.SlideInFinished");
        Host.Run(2);
        Assert.Contains("sliderText [EndGameChest]: " + end.StarChest.newValue + "/", Program.Screen());
    }

    [Fact]
    public void StarChestShowsItsStarsWhileTheEnemyChestCoolsDown()
    {
        Game.StartReturningPlayer(() => CloudScriptFunctions.UpdateKillChest(10, null, null));   // ten kills: the enemy chest's cooldown runs
        Game.Hole(1, 8, 0);
        Game.Sink(3, kills: 1);
        Host.Run(8);
        Game.Call("EndGameChest.SlideInFinished");
        Host.Run(1);
        Game.Call("EndGameChest.SlideOutFinished");
        Host.Run(0.5f);
        Assert.Contains("sliderText [EndGameChest]: " + Game.Find<EndGameController>().StarChest.prevValue + "/", Program.Screen());
    }

    [Fact]
    public void HoleOutGrantsGoldAndStatisticsAndTheMenuShowsTheGold()
    {
        Game.StartReturningPlayer();
        int gold = DataStore.LocalPlayerData.Gold, chests = DataStore.LocalPlayerData.Inventory.Chests.Count;
        var player = Game.Hole(1, 8, 0);
        Game.Key(KeyCode.H);   // the debug full drive; the run starts 2 s after it lands
        Host.Run(8);
        Host.SetKey(KeyCode.W, true);   // through the coins by the tee: two, the double coins, two more counted twice
        Host.Run(1.4f);
        Host.SetKey(KeyCode.W, false);
        Assert.Equal(6, player.GameStats.CoinsCollected);
        Game.Sink(4);
        Assert.Equal(gold + 6, DataStore.LocalPlayerData.Gold);
        Dictionary<string, int> stats = null;
        PlayFabClientAPI.GetPlayerStatistics(new GetPlayerStatisticsRequest(), r => stats = r.Statistics.ToDictionary(s => s.StatisticName, s => s.Value), null);
        Host.Frame();
        Assert.Equal((1, 4, 6, player.GameStats.TotalScore), (stats["GamesPlayed"], stats["Strokes"], stats["CoinsCollected"], stats["Exp"]));
        Host.Run(8);
        Game.Call("EndGameResults.AdRewardButtonClicked");   // no rewarded video: no double gold
        Assert.Equal(6, Game.Find<EndGameController>().GoldEarned);
        Game.Call("EndGameController.ExitRewardScreen");
        Host.Run(1);
        Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
        Assert.Null(Game.Find<GamePlayerManager>());
        Assert.Equal(chests, DataStore.LocalPlayerData.Inventory.Chests.Count);   // the chests refreshed, none lost
        Assert.Contains("Gold [StoreButton]: " + (gold + 6), Program.Screen());
    }

    [Fact]
    public void WonDailyChallengeGoesToTheDailyChallengeChest()
    {
        Game.StartReturningPlayer();
        MainController.IsDailyChallengeAttempt = true;
        Game.Hole(1, 8, 0);
        Game.Sink(4);
        Host.Run(11);
        Assert.True(Game.SceneLoaded(MainController.ChestScreenSceneName));
        Assert.Equal(MainController.ChestType.DAILY_CHALLENGE, Game.Find<MainController>().Chest);
    }

    [Fact]
    public void QuittingTheGameGoesBackToTheMenu()
    {
        Game.StartReturningPlayer();
        foreach (var quit in new[] { "InGameSettingPopupController.QuitGame", "GolfHUD.ExitToMainMenu" })
        {
            Game.Hole(1, 8, 0);
            Game.Call(quit);
            Host.Run(1);
            Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
            Assert.False(Game.SceneLoaded(MainController.GolfGameSceneName));
            Assert.Null(Game.Find<GamePlayerManager>());
        }
    }

    [Fact]
    public void CoinDiesAfterItsAnimation()
    {
        Game.Start();
        var coin = new GameObject("Coin").AddComponent<UICoinController>();
        Game.Call("UICoinController.Die", "0.5");
        Host.Run(1);
        Assert.True(coin == null);
    }

    [Fact]
    public void ScoreRewardsStrokesUnderParTimeAndKills()
    {
        Assert.Equal(250 + 0 + 6, Score.GetTotalScore(2, 4, 300, 3));
        Assert.Equal(150 + 140, Score.GetTotalScore(3, 4, 100, 0));
        Assert.Equal(50, Score.GetStrokesScore(4, 4));
        Assert.Equal(25, Score.GetStrokesScore(5, 4));
        Assert.Equal(0, Score.GetStrokesScore(6, 4));
    }

    [Fact]
    public void LevelingTurnsExperienceIntoLevels()
    {
        Assert.Equal(new[] { 1, 2, 2, 3 }, new[] { 29, 30, 79, 80 }.Select(Leveling.GetLevelFromExp));
        Assert.Equal(0, Leveling.GetExpForLevel(1));
        Assert.Equal(180, Leveling.GetExpForLevel(4));
        Assert.Equal(30, Leveling.GetExpForLevelUp(1));
        Assert.Equal(100, Leveling.GetExpForLevelUp(3));
    }

    [Fact]
    public void LevelInfoRaisesStatsWithTheItemLevel()
    {
        var level3 = new ItemInstance { CustomData = new Dictionary<string, string> { { "Level", "3" } } };
        var club = new InventoryItem<GolfClub>(new GolfClub { Power = 0.5f, Accuracy = 0.2f }, level3);
        Assert.Equal(0.54f, LevelInfo.GetClubLeveledStats(club, false).power, 4);
        Assert.Equal(24f, LevelInfo.GetClubLeveledStats(club, true).accuracy, 3);
        Assert.Equal(0.56f, LevelInfo.GetClubLevelUpStats(club, false).power, 4);
        var weapon = new InventoryItem<Weapon>(new Weapon { Damage = 0.3f, Health = 0.5f, Speed = 0.1f, SpecialProperty = 2 }, level3);
        var stats = LevelInfo.GetWeaponLeveledStats(weapon, true);
        Assert.Equal(new[] { 32f, 50f, 12f, 2f }, new[] { stats.damage, stats.health, stats.speed, stats.specialProperty }.Select(v => MathF.Round(v, 3)));
        var next = LevelInfo.GetWeaponLevelUpStats(weapon, false);
        Assert.Equal((0.33f, 0), (MathF.Round(next.damage, 4), next.specialProperty));
    }
}
