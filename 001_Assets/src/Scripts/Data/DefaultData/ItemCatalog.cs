/*
 * Stores catalog items keyed by item ID and holds a flat copy of a PlayFab catalog entry.
 * ItemCatalog is a keyed store for one item kind, and NGCatalogItem copies the fields of a PlayFab
 * CatalogItem so that NGDataFactory can turn it into a typed item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NGCore.Data;
using Newtonsoft.Json;
using PlayFab.ClientModels;

[Serializable]
public class ItemCatalog<T> where T : Item
{
    #region Public Members

    public IDictionary<string, T> Items { get; set; } = new Dictionary<string, T>();

    #endregion

    #region Public Functions

    public void AddItem(T item)
    {
        // Assigning through the indexer means a second item with the same ItemId replaces the
        // first instead of throwing.
        Items[item.ItemId] = item;
    }

    public ICollection<T> GetItems()
    {
        // Returns the value collection of Items rather than a new list.
        return Items.Values;
    }

    public bool TryGetItemById(string itemId, out T item)
    {
        return Items.TryGetValue(itemId, out item);
    }

    #endregion
}

/// <summary> Represents a static catalog item in PlayFab. </summary>
[Serializable]
public class NGCatalogItem
{
    #region Public Members

    public string CatalogVersion;
    public string CustomData;
    public string Description;
    public string DisplayName;
    public string ItemClass;
    public string ItemId;
    public Dictionary<string, uint> RealCurrencyPrices;
    public List<string> Tags;
    public Dictionary<string, uint> VirtualCurrencyPrices;

    #endregion

    #region Public Functions

    /// <summary>
    /// The price maps and tag list are reference types, so the new object shares them with the
    /// PlayFab item.
    /// </summary>
    public static NGCatalogItem CreateFromPlayFabCatalogItem(CatalogItem catalogItem)
    {
        return new NGCatalogItem
        {
            CatalogVersion = catalogItem.CatalogVersion,
            CustomData = catalogItem.CustomData,
            Description = catalogItem.Description,
            DisplayName = catalogItem.DisplayName,
            ItemClass = catalogItem.ItemClass,
            ItemId = catalogItem.ItemId,
            RealCurrencyPrices = catalogItem.RealCurrencyPrices,
            Tags = catalogItem.Tags,
            VirtualCurrencyPrices = catalogItem.VirtualCurrencyPrices,
        };
    }

    #endregion
}
