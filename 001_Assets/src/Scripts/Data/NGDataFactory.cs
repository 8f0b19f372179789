/*
 * Turns a flattened PlayFab catalog entry into a typed game item. The public method picks the item
 * type from ItemClass, and the generic helper builds that type from the entry's CustomData JSON,
 * then overwrites the shared fields and the virtual currency prices from the catalog entry.
 */
using Newtonsoft.Json;
using NGCore.Data;
using PlayFab.ClientModels;
using System.Collections.Generic;
using UnityEngine;
using IAPDefinition = NGCore.IAP.IAPDefinition;

public class NGDataFactory
{
    #region Public Functions

    public static Item CreateFromCatalogItem(NGCatalogItem catalogItem)
    {
        // ItemClass must equal one of these strings exactly, case included; any other class
        // returns null, which callers have to handle.
        switch(catalogItem.ItemClass)
        {
            case "GolfClub":
                return CreateItemFromCatalogItem<GolfClub>(catalogItem);
            case "Tour":
                return CreateItemFromCatalogItem<Tour>(catalogItem);
            case "Chest":
                return CreateItemFromCatalogItem<Chest>(catalogItem);
            case "NinjaSkin":
                return CreateItemFromCatalogItem<NinjaSkin>(catalogItem);
            case "Weapon":
                return CreateItemFromCatalogItem<Weapon>(catalogItem);
            case "IAP":
                return CreateItemFromCatalogItem<IapItem>(catalogItem);
            case "Shard":
                return CreateItemFromCatalogItem<Shard>(catalogItem);
            default:
                return null;
        }
    }

    #endregion

    #region Private Functions

    private static T CreateItemFromCatalogItem<T>(NGCatalogItem catalogItem) where T : Item, new()
    {
        T item = new T();

        // When CustomData is present, the deserialized object replaces the default instance
        // entirely; without it, a new T with default values is used.
        if (catalogItem.CustomData != null)
        {
           item = JsonConvert.DeserializeObject<T>(catalogItem.CustomData);
        }

        // These assignments run after deserialization, so catalog values take precedence over any
        // same-named fields in CustomData.
        item.DisplayName = catalogItem.DisplayName;
        item.Description = catalogItem.Description;
        item.ItemId = catalogItem.ItemId;
        item.ItemClass = catalogItem.ItemClass;
        item.CurrencyPrices = new List<Cost>();

        // A null price map yields an empty CurrencyPrices list; real-currency prices are not
        // carried over.
        foreach (KeyValuePair<string, uint> currency in catalogItem.VirtualCurrencyPrices ?? new Dictionary<string, uint>())
        {
            item.CurrencyPrices.Add(new Cost
            {
                Currency = CurrencyTypeConverter.FromString(currency.Key),
                Amount = (int)currency.Value
            });
        }

        return item;
    }

    #endregion
}
