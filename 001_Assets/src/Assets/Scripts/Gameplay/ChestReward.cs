/*
 * Turns a reward id from a chest into a typed reward with an amount. Ids containing "Gold" or
 * "Gem" carry their amount after a dash, such as "Gold-50" giving 50. Other ids are matched
 * against the club, weapon and skin catalogs and count as one item, with the club or weapon
 * catalog entry looked up. Shards use a separate constructor that takes the count directly.
 */
using UnityEngine;
using NGCore.Data;

public class ChestReward
{
    public enum RewardType
    {
        GOLD,
        GEM,
        CLUB,
        WEAPON,
        SHARD,
        SKIN
    }

    public RewardType Type { get; private set; }
    public string Name { get; private set; }
    public int Amount { get; private set; }
    private GolfClub _club;
    public GolfClub Club { get { return _club; } }

    private Weapon _weapon;
    public Weapon Weapon { get { return _weapon; } }

    private Shard _shard;
    public Shard Shard { get { return _shard; } }

    /// <summary>
    /// An id that matches no branch keeps Type at its default GOLD and Amount at 0.
    /// </summary>
    public ChestReward(string id)
    {
        // The substring checks come before the catalog lookups, so any id containing "Gold" or
        // "Gem" anywhere is parsed as currency.
        if (id.Contains("Gold"))
        {
            Type = RewardType.GOLD;
            // Takes the second dash-separated part; int.Parse throws if there is no dash or that
            // part is not a whole number.
            var split = id.Split('-');
            Amount = int.Parse(split[1]);
        }
        else if (id.Contains("Gem"))
        {
            Type = RewardType.GEM;
            var split = id.Split('-');
            Amount = int.Parse(split[1]);
        }
        else if (DataStore.ClubCatalog.Items.ContainsKey(id))
        {
            Type = RewardType.CLUB;
            Amount = 1;
            SetupClub(id);
        }
        else if (DataStore.WeaponCatalog.Items.ContainsKey(id))
        {
            Type = RewardType.WEAPON;
            Amount = 1;
            SetupWeapon(id);
        }
        else if (DataStore.SkinCatalog.Items.ContainsKey(id))
        {
            Type = RewardType.SKIN;
            Amount = 1;
        }
    }

    /// <summary>
    /// Shard rewards skip the id parsing above; the count is passed in and the shard is looked up
    /// in the shard catalog.
    /// </summary>
    public ChestReward(string id, int numberOfShards)
    {
        Type = RewardType.SHARD;
        Amount = numberOfShards;
        SetupShard(id);
    }

    private void SetupClub(string id)
    {
        // On a failed lookup the error is logged and Club stays null rather than an exception
        // being thrown.
        if (DataStore.ClubCatalog.TryGetItemById(id, out _club))
        {
            Debug.Log("Club reward set");
        }
        else
        {
            Debug.LogError("Club reward not set: ID = " + id);
        }
    }

    private void SetupWeapon(string id)
    {
        if (DataStore.WeaponCatalog.TryGetItemById(id, out _weapon))
        {
            Debug.Log("Weapon reward set");
        }
        else
        {
            Debug.LogError("Weapon reward not set: ID = " + id);
        }
    }

    private void SetupShard(string id)
    {
        if (DataStore.ShardCatalog.TryGetItemById(id, out _shard))
        {
            Debug.Log("Shard reward set");
        }
        else
        {
            Debug.LogError("Shard reward not set: ID = " + id);
        }
    }
}
