using NGCore.Data;
using PlayFab.ClientModels;
using UnityEngine;
using Newtonsoft.Json;

/// <summary> Static local data store for in-game persisted data.
/// </summary>
public static class DataStore
{
    #region Static

    // Local player data, fully self sufficient, does not rely on external data stores
    public static PlayerData LocalPlayerData
    {
        // Setters accept null and swap the shared instance. Code still holding the old reference
        // keeps seeing the old object.
        get { return _playerData; }
        set { _playerData = value; }
    }
    /// <summary> Catalog of Clubs in game.</summary>
    public static ItemCatalog<GolfClub> ClubCatalog
    {
        // Catalogs start as empty instances, so reads before loading return empty catalogs rather
        // than null.
        get { return _clubCatalog; }
        set { _clubCatalog = value; }
    }
    /// <summary> Catalog of Tours in game.</summary>
    public static ItemCatalog<Tour> TourCatalog
    {
        get { return _tourCatalog; }
        set { _tourCatalog = value; }
    }
    /// <summary> Catalog of Chests in game.</summary>
    public static ItemCatalog<Chest> ChestCatalog
    {
        get { return _chestCatalog; }
        set { _chestCatalog = value; }
    }
    /// <summary> Catalog of Skins in game.</summary>
    public static ItemCatalog<NinjaSkin> SkinCatalog
    {
        get { return _skinCatalog; }
        set { _skinCatalog = value; }
    }
    /// <summary> Catalog of Weapons in game.</summary>
    public static ItemCatalog<Weapon> WeaponCatalog
    {
        get { return _weaponCatalog; }
        set { _weaponCatalog = value; }
    }
    /// <summary> Catalog of IAP items in game.</summary>
    public static ItemCatalog<IapItem> IapCatalog
    {
        get { return _iapCatalog; }
        set { _iapCatalog = value; }
    }

    /// <summary> Catalog of Shard items in game.</summary>
    public static ItemCatalog<Shard> ShardCatalog
    {
        get { return _shardCatalog; }
        set { _shardCatalog = value; }
    }
    /// <summary> Map of Resorts in game.</summary>
    public static ResortData ResortData
    {
        // ResortData, DailyChallengeData, IAPData and UpgradeData are null until assigned.
        get { return _resortData; }
        set { _resortData = value; }
    }
    /// <summary> Daily Challenge data for a day.</summary>
    public static DailyChallengeData DailyChallengeData
    {
        get { return _dailyChallengeData; }
        set { _dailyChallengeData = value; }
    }
    /// <summary> IAP data.</summary>
    public static IAPData IAPData
    {
        get { return _iAPData; }
        set { _iAPData = value; }
    }
    /// <summary> How many stars till a chest is available.</summary>
    public static int StarChestStarsRequired
    {
        // Both chest thresholds are 0 until assigned.
        get { return _starChestStarsRequired; }
        set { _starChestStarsRequired = value; }
    }
    /// <summary> How many enemies till a chest is available.</summary>
    public static int EnemyChestEnemiesRequired
    {
        get { return _enemyChestEnemiesRequired; }
        set { _enemyChestEnemiesRequired = value; }
    }
    /// <summary> Upgrade data.</summary>
    public static UpgradeData UpgradeData
    {
        get { return _upgradeData; }
        set { _upgradeData = value; }
    }

    #endregion
    #region Private Members

    // Player Data
    private static PlayerData _playerData = new PlayerData();
    // Clubs
    private static ItemCatalog<GolfClub> _clubCatalog = new ItemCatalog<GolfClub>();
    // Tours
    private static ItemCatalog<Tour> _tourCatalog = new ItemCatalog<Tour>();
    // Chests
    private static ItemCatalog<Chest> _chestCatalog = new ItemCatalog<Chest>();
    // Skins
    private static ItemCatalog<NinjaSkin> _skinCatalog = new ItemCatalog<NinjaSkin>();
    // Shuriken
    private static ItemCatalog<Weapon> _weaponCatalog = new ItemCatalog<Weapon>();
    // IAP
    private static ItemCatalog<IapItem> _iapCatalog = new ItemCatalog<IapItem>();
    // Shard
    private static ItemCatalog<Shard> _shardCatalog = new ItemCatalog<Shard>();
    // Map of Resorts
    private static ResortData _resortData = null;
    // Daily Challenge
    private static DailyChallengeData _dailyChallengeData;
    // IAP Data
    private static IAPData _iAPData;

    // Star chest stars required
    private static int _starChestStarsRequired;
    // Enemy chest enemies required
    private static int _enemyChestEnemiesRequired;
    // Upgrade data
    private static UpgradeData _upgradeData;
    #endregion

    #region Constants

    public static readonly string StarChestStarsRequiredKey = "StarChestStarsRequired";
    public static readonly string EnemyChestEnemiesRequiredKey = "EnemyChestEnemiesRequired";
    #endregion
}

/// <summary> Static data store catalog save utility. </summary>
public static class DataStoreClubSave
{
    #region Public Functions

    /// <summary> Saves club catalog to disk. </summary>
    public static void SaveClubs()
    {
        // Overwrites the whole file on each save and creates it if it is missing.
        System.IO.File.WriteAllText(GetClubSavePath(), JsonConvert.SerializeObject(DataStore.ClubCatalog));
    }

    /// <summary> Loads club catalog from disk. </summary>
    public static void LoadClubs()
    {
        string savePath = GetClubSavePath();
        // A missing file only logs an error and leaves the in-memory catalog unchanged.
        if (!System.IO.File.Exists(savePath))
        {
            Debug.LogError("Can't load clubs, the file doesn't exist: " + savePath);
        }
        else
        {
            // Replaces the catalog wholesale. A file containing just null sets ClubCatalog to
            // null.
            DataStore.ClubCatalog = JsonConvert.DeserializeObject<ItemCatalog<GolfClub>>(System.IO.File.ReadAllText(savePath));
        }
    }

    #endregion

    #region Private Functions

    private static string GetClubSavePath()
    {
        // Lives under Application.persistentDataPath, which Unity keeps between runs.
        return System.IO.Path.Combine(Application.persistentDataPath, "DataStoreClubCatalog.json");
    }

    #endregion

}
