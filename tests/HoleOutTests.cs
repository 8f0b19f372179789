using System;
using System.Collections.Generic;
using System.Linq;
using NGCore.Data;
using PlayFab.ClientModels;
using Xunit;

public class HoleOutTests
{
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
        Assert.Equal(new[] { 1, 2, 2, 3, 3, 4 }, new[] { 29, 30, 79, 80, 179, 180 }.Select(Leveling.GetLevelFromExp));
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
