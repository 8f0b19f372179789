/*
 * Static helpers for item upgrades. An item's level is read from the "Level" entry of its
 * CustomData and defaults to 1. Costs come from DataStore.UpgradeData.Upgrades, indexed by the
 * current level, with entry 0 used for unlocking. Stat helpers add a fixed amount per level to
 * catalog values and can scale the result by 100 for display.
 */
using System;
using NGCore.Data;
using UnityEngine;

public static class LevelInfo
{
    /// <summary>
    /// Skin unlocks cost a flat 20 shards, independent of the upgrade table.
    /// </summary>
    private const int SkinShardUnlock = 20;

    private const float WeaponLevelInc = 0.01f;

    /// <summary>
    /// Per-level bonuses are 0.02 for clubs and 0.01 for weapons, which shows as 2 and 1 points
    /// once normalized.
    /// </summary>
    private const float ClubLevelInc = 0.02f;

    public static bool CanUpgrade(int currLevel, int numShards, int gold)
    {
        // Both the shard and the gold thresholds are inclusive.
        return numShards >= DataStore.UpgradeData.Upgrades[currLevel].Shards && (gold >= DataStore.UpgradeData.Upgrades[currLevel].Gold);
    }

    public static bool CanUpgrade(PlayFab.ClientModels.ItemInstance item)
    {
        var currLevel = LevelInfo.GetItemLevel(item);
        int numShards = DataStore.LocalPlayerData.Inventory.ShardsForItem(item.ItemId);
        int gold = DataStore.LocalPlayerData.Gold;

        var shards = DataStore.UpgradeData.Upgrades[currLevel].Shards;
        var coins = DataStore.UpgradeData.Upgrades[currLevel].Gold;

        return numShards >= shards && (gold >= coins);
    }

    public static bool CanUnlock(Item item, out int shardsNeeded)
    {
        int numShards = DataStore.LocalPlayerData.Inventory.ShardsForItem(item.ItemId);
        int gold = DataStore.LocalPlayerData.Gold;

        shardsNeeded = DataStore.UpgradeData.Upgrades[0].Shards;

        // Only shards are compared, against the cost in entry 0 of the table.
        return numShards >= shardsNeeded;
    }

    public static bool CanUpgrade(PlayFab.ClientModels.ItemInstance item, out int shardsNeeded, out int goldNeeded)
    {
        int currentLevel = GetItemLevel(item);
        int numShards = DataStore.LocalPlayerData.Inventory.ShardsForItem(item.ItemId);
        int gold = DataStore.LocalPlayerData.Gold;

        shardsNeeded = DataStore.UpgradeData.Upgrades[currentLevel].Shards;
        goldNeeded = DataStore.UpgradeData.Upgrades[currentLevel].Gold;

        return (numShards >= shardsNeeded && gold >= goldNeeded);
    }

    public static ClubStats GetClubLeveledStats(InventoryItem<GolfClub> club, bool normalize)
    {
        var level = LevelInfo.GetItemLevel(club.InstanceData);
        // Level 1 gets the plain catalog values. For example, power 0.5 at level 3 gives 0.54, or
        // 54 once normalized; the special property and its value are copied unchanged.
        ClubStats clubStats = new ClubStats(club.CatalogData.Power + (ClubLevelInc * (level - 1)),
                club.CatalogData.Accuracy + (ClubLevelInc * (level - 1)), 
                club.CatalogData.Focus + (ClubLevelInc * (level - 1)),
                club.CatalogData.TopSpin + (ClubLevelInc * (level - 1)), 
                club.CatalogData.BackSpin + (ClubLevelInc * (level - 1)),
                club.CatalogData.SpecialProperty, 
                club.CatalogData.SpecialValue);

        if (normalize)
        {
            clubStats.power *= 100.0f;
            clubStats.accuracy *= 100.0f;
            clubStats.focus *= 100.0f;
            clubStats.topSpin *= 100.0f;
            clubStats.backSpin *= 100.0f;
            return clubStats;
        }
        else
        {
            return clubStats;
        }
    }

    public static ClubStats GetClubLevelUpStats(InventoryItem<GolfClub> club, bool normalize)
    {
        var level = LevelInfo.GetItemLevel(club.InstanceData);
        // Uses level instead of level - 1, so this previews the next level's values: power 0.5 at
        // level 3 gives 0.56.
        ClubStats clubStats = new ClubStats(club.CatalogData.Power + (ClubLevelInc * level),
                club.CatalogData.Accuracy + (ClubLevelInc * level), 
                club.CatalogData.Focus + (ClubLevelInc * level),
                club.CatalogData.TopSpin + (ClubLevelInc * level), 
                club.CatalogData.BackSpin + (ClubLevelInc * level),
                club.CatalogData.SpecialProperty, 
                club.CatalogData.SpecialValue);

        if (normalize)
        {
            clubStats.power *= 100.0f;
            clubStats.accuracy *= 100.0f;
            clubStats.focus *= 100.0f;
            clubStats.topSpin *= 100.0f;
            clubStats.backSpin *= 100.0f;
            return clubStats;
        }
        else
        {
            return clubStats;
        }
    }

    public static WeaponStats GetWeaponLeveledStats(InventoryItem<Weapon> weapon, bool normalize)
    {
        var level = LevelInfo.GetItemLevel(weapon.InstanceData);

        // Health is not scaled by level, although normalizing still multiplies it by 100.
        WeaponStats weaponStats = new WeaponStats(weapon.CatalogData.Damage + (WeaponLevelInc * (level - 1)),
            weapon.CatalogData.Health,
            weapon.CatalogData.Speed + (WeaponLevelInc * (level - 1)),
            weapon.CatalogData.SpecialProperty,
            weapon.CatalogData.SpValue);

        if (normalize)
        {
            weaponStats.damage *= 100.0f;
            weaponStats.health *= 100.0f;
            weaponStats.speed *= 100.0f;

            return weaponStats;
        }
        else
        {
            return weaponStats;
        }
    }


    public static WeaponStats GetWeaponLevelUpStats(InventoryItem<Weapon> weapon, bool normalize)
    {
        var level = LevelInfo.GetItemLevel(weapon.InstanceData);

        // The next-level preview sets the special property and its value to 0.
        WeaponStats weaponStats = new WeaponStats(weapon.CatalogData.Damage + (WeaponLevelInc * level),
            weapon.CatalogData.Health,
            weapon.CatalogData.Speed + (WeaponLevelInc * level),
            0,
            0);

        if (normalize)
        {
            weaponStats.damage *= 100.0f;
            weaponStats.health *= 100.0f;
            weaponStats.speed *= 100.0f;

            return weaponStats;
        }
        else
        {
            return weaponStats;
        }
    }

    public static int GetItemLevel(PlayFab.ClientModels.ItemInstance item)
    {
        int level = 1;
        string levelString;
        // A missing CustomData or missing key gives level 1 and asks the cloud function to set up
        // the level. A non-numeric value makes Convert.ToInt32 throw.
        if (item.CustomData != null && item.CustomData.TryGetValue("Level", out levelString))
        {
            level = Convert.ToInt32(levelString);
        }
        else
        {
            // just in case
            CloudScriptFunctions.InitItemLevel(item);
        }

        return level;
    }

    public static int ShardsForNextUpgrade(int currentLevel)
    {
        return DataStore.UpgradeData.Upgrades[currentLevel].Shards;
    }

    public static bool CanUnlockSkin(int numShards)
    {
        return numShards >= SkinShardUnlock;
    }

    public static int ShardsForSkinUnlock()
    {
        return SkinShardUnlock;
    }

    public static void UpgradePrice(int level, out int shardPrice, out int goldPrice)
    {
        // Gives the cost of upgrading from the given level to the next one.
        shardPrice = DataStore.UpgradeData.Upgrades[level].Shards;
        goldPrice = DataStore.UpgradeData.Upgrades[level].Gold;
    }

    public static void UpgradePrice(PlayFab.ClientModels.ItemInstance item, out int shardPrice, out int goldPrice)
    {
        var currentLevel = GetItemLevel(item);

        UpgradePrice(currentLevel, out shardPrice, out goldPrice);
    }
}
