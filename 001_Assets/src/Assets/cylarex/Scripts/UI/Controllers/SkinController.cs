using NGCore.Data;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class SkinController : MonoBehaviour
{
    #region UI Elements
    public Image skinImage;
    public Text skinNameText;
    public GameObject selectedBanner;
    public GameObject lockedIcon;

    public Slider progress;
    public Text progressText;
    #endregion UI Elements

    public InventoryItem<NinjaSkin> SelectedSkin { get; private set; }

    private bool _locked;
    private bool _readyForUnlock;

    public void SetSkin(InventoryItem<NinjaSkin> skin, bool locked = false)
    {
        SelectedSkin = skin;
        skinNameText.text = skin.CatalogData.DisplayName;
        skinImage.sprite = NinjaSkinLoader.GetAvatar(skin.CatalogData.ItemId);
        _locked = locked;
        _readyForUnlock = false;

        if (locked)
        {
            var quantity = DataStore.LocalPlayerData.Inventory.ShardsForItem(skin.CatalogData);
            var shardsNeeded = LevelInfo.ShardsForSkinUnlock();
            _readyForUnlock = LevelInfo.CanUnlockSkin(quantity);

            progress.value = (float)quantity / shardsNeeded;
            progressText.text = _readyForUnlock ? "Unlock" : quantity + "/" + shardsNeeded;
        }
        else
        {
            progress.value = 1f;
            progressText.text = "";
        }

        lockedIcon.SetActive(locked && !_readyForUnlock);
        GetComponent<Button>().interactable = !locked || _readyForUnlock;
        selectedBanner.SetActive(!locked && IsCurrent());
    }

    public void SetSkin(NinjaSkin skin, bool locked = false)
    {
        SetSkin(new InventoryItem<NinjaSkin>(skin, new ItemInstance()), locked);
    }

    private bool IsCurrent()
    {
        return DataStore.LocalPlayerData.Inventory.CurrentSkin?.CatalogData == SelectedSkin.CatalogData;
    }

    #region ButtonFunctions
    public void SkinSelected()
    {
        if (_locked)
        {
            if (_readyForUnlock)
            {
                CloudScriptFunctions.UnlockSkinWithShards(DataStore.LocalPlayerData.Inventory.GetShardItem(SelectedSkin.CatalogData), RefreshSelection, RefreshSelection);
            }
        }
        else if (!IsCurrent())
        {
            FindObjectOfType<PlayFabManager>().SaveCurrentSkin(SelectedSkin);

            var ninja = FindObjectOfType<NinjaSkinLoader>();
            if (ninja)
            {
                ninja.ReloadSkin();
            }

            RefreshSelection();
        }
    }

    private void RefreshSelection()
    {
        var skinScreen = FindObjectOfType<SkinScreenController>();
        if (skinScreen)
        {
            skinScreen.RefreshSelection();
        }

        var gearTab = FindObjectOfType<GearTabController>();
        if (gearTab)
        {
            gearTab.RefreshSelection();
        }
    }
    #endregion ButtonFunctions
}
