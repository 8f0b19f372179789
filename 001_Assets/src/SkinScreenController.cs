/*
 * Fills a container with one SkinController per skin. Owned skins come first, with SetSkin's flag
 * set to false. Every catalog skin whose data is not among the owned items' CatalogData follows,
 * with the flag set to true. RefreshSelection destroys the entries and builds the list again from
 * current data.
 */
using System;
using System.Collections.Generic;
using NGCore.Data;
using UnityEngine;

public class SkinScreenController : MonoBehaviour
{
    [Header("References")] 
    public Transform skinContainer;
    
    [Header("Prefabs")] 
    public GameObject skinPrefab;

    /// <summary>
    /// Tracks the created entries so that RefreshSelection can destroy them.
    /// </summary>
    private List<SkinController> skins = new List<SkinController>();

    // Start is called before the first frame update
    void Start()
    {
        SetSkins();
    }
    
    private void SetSkins()
    {
        var ownedSkins = DataStore.LocalPlayerData.Inventory.Skins;

        List<NinjaSkin> skinCatalogData = new List<NinjaSkin>();

        foreach (InventoryItem<NinjaSkin> ownedSkin in ownedSkins)
        {
            var skinControl = Instantiate(skinPrefab, skinContainer).GetComponent<SkinController>();
            skinControl.SetSkin(ownedSkin, false);
            skins.Add(skinControl);
            skinCatalogData.Add(ownedSkin.CatalogData);
        }
        
        foreach (var skinCatalogItem in DataStore.SkinCatalog.GetItems())
        {
            // Skips catalog items already added as owned, comparing against the CatalogData
            // collected in the first loop.
            if (!skinCatalogData.Contains(skinCatalogItem))
            {
                var skinControl = Instantiate(skinPrefab, skinContainer).GetComponent<SkinController>();
                skins.Add(skinControl);
                skinControl.SetSkin(skinCatalogItem, true);
            }
        }
    }

    public void RefreshSelection()
    {
        foreach (SkinController skin in skins)
        {
            Destroy(skin.gameObject);
        }
        
        // Cleared before rebuilding so that the list holds only the new entries.
        skins.Clear();
        
        SetSkins();
    }
}
