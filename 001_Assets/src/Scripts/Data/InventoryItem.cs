/*
 * Pairs an item's static catalog definition with the PlayFab inventory instance of that item.
 */
using PlayFab.ClientModels;

public class InventoryItem<T> where T : NGCore.Data.Item
{
    #region Public Members

    public T CatalogData { get; set; }
    public ItemInstance InstanceData { get; set; }

    #endregion

    #region Constructor

    public InventoryItem(T catalogData, ItemInstance instanceData)
    {
        CatalogData = catalogData;
        InstanceData = instanceData;
    }

    #endregion
}
