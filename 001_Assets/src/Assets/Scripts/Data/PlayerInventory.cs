/*
 * Stores owned items by category as InventoryItem wrappers, each pairing CatalogData with
 * per-instance InstanceData, and keeps equipped clubs in a dictionary keyed by ClubType. The
 * per-type Current properties read and write that dictionary. Shard lookups link a shard to an
 * item by matching the shard's ShardItemID against the item's ItemId. The string overloads resolve
 * an id through the club, weapon and skin catalogs, in that order, before doing the same match.
 */
using System.Collections.Generic;
using System.Linq;

using NGCore;
using NGCore.Data;

using PlayFab.ClientModels;

using UnityEngine;

public class PlayerInventory
{
    public IList<InventoryItem<GolfClub>> Clubs { get; set; }
    public IList<InventoryItem<Tour>> Tours { get; set; }
    public IList<InventoryItem<Chest>> Chests { get; set; }
    public IList<InventoryItem<NinjaSkin>> Skins { get; set; }
    public IList<InventoryItem<Weapon>> Weapons { get; set; }
    public IList<InventoryItem<Shard>> Shards { get; set; }
    /// <summary>
    /// Holds at most one equipped club per ClubType, because each Current property setter writes
    /// its own key.
    /// </summary>
    public IDictionary<ClubType, InventoryItem<GolfClub>> CurrentClubs { get; set; }
    public InventoryItem<NinjaSkin> CurrentSkin { get; set; }
    public InventoryItem<Weapon> CurrentWeapon { get; set; }

    public PlayerInventory()
    {
        Clubs = new List<InventoryItem<GolfClub>>();
        CurrentClubs = new Dictionary<ClubType, InventoryItem<GolfClub>>();
        Tours = new List<InventoryItem<Tour>>();
        Chests = new List<InventoryItem<Chest>>();
        Skins = new List<InventoryItem<NinjaSkin>>();
        Weapons = new List<InventoryItem<Weapon>>();
        Shards = new List<InventoryItem<Shard>>();
    }

    public InventoryItem<GolfClub> CurrentDriver 
    {
        // Returns null when no club of this type is equipped, so callers must check before reading
        // CatalogData; the setter adds or replaces the entry.
        get { return CurrentClubs.ContainsKey(ClubType.Driver) ? CurrentClubs[ClubType.Driver] : null; }
        set { CurrentClubs[ClubType.Driver] = value; }
    }

    public InventoryItem<GolfClub> CurrentIron
    {
        get { return CurrentClubs.ContainsKey(ClubType.Iron) ? CurrentClubs[ClubType.Iron] : null; }
        set { CurrentClubs[ClubType.Iron] = value; }
    }

    public InventoryItem<GolfClub> CurrentWedge
    {
        get { return CurrentClubs.ContainsKey(ClubType.Wedge) ? CurrentClubs[ClubType.Wedge] : null; }
        set { CurrentClubs[ClubType.Wedge] = value; }
    }

    public InventoryItem<GolfClub> CurrentPutter
    {
        get { return CurrentClubs.ContainsKey(ClubType.Putter) ? CurrentClubs[ClubType.Putter] : null; }
        set { CurrentClubs[ClubType.Putter] = value; }
    }

    public InventoryItem<GolfClub> CurrentNinjaIron
    {
        get { return CurrentClubs.ContainsKey(ClubType.NinjaIron) ? CurrentClubs[ClubType.NinjaIron] : null; }
        set { CurrentClubs[ClubType.NinjaIron] = value; }
    }

    public InventoryItem<GolfClub> CurrentWood
    {
        get { return CurrentClubs.ContainsKey(ClubType.Wood) ? CurrentClubs[ClubType.Wood] : null; }
        set { CurrentClubs[ClubType.Wood] = value; }
    }

    /// <summary>
    /// Filters on each club's catalog ClubType and returns a new list, so changes to the result do
    /// not touch Clubs.
    /// </summary>
    public IList<InventoryItem<GolfClub>> GetClubsOfType(ClubType clubType)
    {
        return Clubs.Where(item => item.CatalogData.ClubType == clubType).ToList();
    }    
    
    /// <summary>
    /// Returns the live Tours list itself, not a copy.
    /// </summary>
    public IList<InventoryItem<Tour>> GetTours()
    {
        return Tours;
    }

    /// <summary>
    /// Gives the RemainingUses of the first shard stack whose ShardItemID equals the item's id,
    /// truncated to int; it gives 0 when the player holds no shard for the item.
    /// </summary>
    public int ShardsForItem(Item item)
    {
        int result = 0;

        foreach (var shard in Shards)
        {
            if (shard.CatalogData.ShardItemID == item.ItemId)
            {
                result = (int)shard.InstanceData.RemainingUses;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Gives 0 for an id found in none of the three catalogs; a club id is matched before weapon
    /// and skin ids.
    /// </summary>
    public int ShardsForItem(string itemId)
    {
        GolfClub club;
        Weapon weapon;
        NinjaSkin skin;
        if (DataStore.ClubCatalog.TryGetItemById(itemId, out club))
        {
            return ShardsForItem(club);
        }
        else if (DataStore.WeaponCatalog.TryGetItemById(itemId, out weapon))
        {
            return ShardsForItem(weapon);
        }
        else if (DataStore.SkinCatalog.TryGetItemById(itemId, out skin))
        {
            return ShardsForItem(skin);
        }

        return 0;
    }

    /// <summary>
    /// Returns the matching shard's catalog entry, or a newly constructed empty Shard when none
    /// matches, so this overload never returns null.
    /// </summary>
    public Shard GetShardItem(Item item)
    {
        Shard shard = new Shard();

        foreach (var s in Shards)
        {
            if (s.CatalogData.ShardItemID == item.ItemId)
            {
                shard = s.CatalogData;
                break;
            }
        }

        return shard;
    }

    /// <summary>
    /// Unlike the Item overload, this returns null when the id is in none of the catalogs.
    /// </summary>
    public Shard GetShardItem(string itemId)
    {
        GolfClub club;
        Weapon weapon;
        NinjaSkin skin;
        if (DataStore.ClubCatalog.TryGetItemById(itemId, out club))
        {
            return GetShardItem(club);
        }
        else if (DataStore.WeaponCatalog.TryGetItemById(itemId, out weapon))
        {
            return GetShardItem(weapon);
        }
        else if (DataStore.SkinCatalog.TryGetItemById(itemId, out skin))
        {
            return GetShardItem(skin);
        }

        return null;
    }

    /// <summary>
    /// Subtracts from the first matching stack only and does nothing when the player holds no shard
    /// for the item.
    /// </summary>
    public void RemoveShards(Item item, int shardsToRemove)
    {
        foreach (var s in Shards)
        {
            if (s.CatalogData.ShardItemID == item.ItemId)
            {
                s.InstanceData.RemainingUses -= shardsToRemove;
                break;
            }
        }
    }
}
