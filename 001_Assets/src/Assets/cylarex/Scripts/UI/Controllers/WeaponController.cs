/*
 * Shows one weapon card: its icon, name, level, shard progress, and whether it is locked or
 * currently equipped. SetWeapon uses the player's shard count to decide whether the weapon can be
 * unlocked (when locked) or upgraded (when not). That state then picks what a tap does: unlock
 * through cloud script, open the upgrade popup, or open the comparison view. The menu and weapon
 * screen controllers are found in Start, so a tap needs Start to have run.
 */
using NGCore.Data;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class WeaponController : MonoBehaviour
{
    #region Variables

    #region References
    private MainMenuController _mainMenuController;
    private WeaponScreenController _weaponScreenController;
    #endregion References

    #region UI Elements
    public Image weaponImage;
    public Text weaponNameText;
    public GameObject selectedBanner;
    public GameObject lockedIcon;

    public Slider progress;
    public Text progressText;
    public Text levelText;
    
    #endregion UIElements

    public InventoryItem<Weapon> SelectedWeapon { get; private set; }

    #region Other
    int _shardsNeeded;

    private Weapon _weapon;

    private bool _locked;
    private bool _readyForUpgrade;
    #endregion Other
    #endregion Variables

    #region MonoB
    private void Start()
    {
        _mainMenuController = FindObjectOfType<MainMenuController>();
        _weaponScreenController = FindObjectOfType<WeaponScreenController>();
    }
    #endregion MonoB

    #region UnInit

    public void SetWeapon(InventoryItem<Weapon> weapon, bool locked = false)
    {
        SelectedWeapon = weapon;
        weaponNameText.text = weapon.CatalogData.DisplayName;
        SetImage(weapon.CatalogData.ItemId);
        // The number of shards the player holds for this weapon, used for the progress bar below.
        var quantity = DataStore.LocalPlayerData.Inventory.ShardsForItem(weapon.CatalogData);
        _locked = locked;
        _readyForUpgrade = false;

        if (!locked)
        {
            // Both branches assign _shardsNeeded through their out argument, so it never carries
            // over from an earlier SetWeapon call.
            if (LevelInfo.CanUpgrade(weapon.InstanceData, out _shardsNeeded, out var max))
            {
                _readyForUpgrade = true;
                progressText.text = "Upgrade";
            }
        }
        else
        {
            if (LevelInfo.CanUnlock(weapon.CatalogData, out _shardsNeeded))
            {
                _readyForUpgrade = true;
                progressText.text = "Unlock";
            }
        }

        if (_shardsNeeded != 0)
        {
            // With 3 shards held and 10 needed, the bar shows 0.3 and the label "3/10", unless the
            // label already reads Upgrade or Unlock. With 0 needed, the bar is left untouched.
            progress.value = (float)quantity / _shardsNeeded;
            if (!_readyForUpgrade)
            {
                progressText.text = quantity + "/" + _shardsNeeded;
            }
        }

        if (locked)
        {
            levelText.text = "";
        }
        else
        {
            string s;
            // An unlocked weapon without a Level entry in its custom data is shown as level 1.
            if (weapon.InstanceData.CustomData != null && weapon.InstanceData.CustomData.TryGetValue("Level", out s))
            {
                levelText.text = "Level " + s;
            }
            else
            {
                levelText.text = "Level 1";
            }
        }

        // Only a locked weapon that cannot yet be unlocked is disabled; every other card stays
        // tappable.
        if (locked && !_readyForUpgrade)
        {
            lockedIcon.SetActive(true);
            GetComponent<Button>().interactable = false;
        }
        else
        {
            GetComponent<Button>().interactable = true;
            lockedIcon.SetActive(false);
        }
        
        _weapon = weapon.CatalogData;
        CheckSelected();
    }

    public void SetWeapon(Weapon weapon, bool locked = false)
    {
        // Wraps a bare catalog weapon in an empty ItemInstance so it can use the same display
        // path.
        InventoryItem<Weapon> item = new InventoryItem<Weapon>(weapon, new ItemInstance());
        SetWeapon(item, locked);
    }
    
    #endregion UnInit

    #region LogicFunctions
    private void CheckSelected()
    {
        // The banner shows only when this card's catalog weapon is the one currently equipped.
        selectedBanner.SetActive(DataStore.LocalPlayerData.Inventory.CurrentWeapon.CatalogData == _weapon);
    }

    private void SetImage(string id)
    {
        var sprite = Resources.Load<Sprite>("WeaponIcons/" + id);
        if (!sprite)
            sprite = Resources.Load<Sprite>("WeaponIcons/DefaultWeapon");

        weaponImage.sprite = sprite;
    }
    #endregion LogicFunctions
      
    #region ButtonFunctions
    public void WeaponSelected()
    {
        if (_readyForUpgrade && _locked)
        {
            // The weapon screen's RefreshSelection is passed as both callback arguments.
            CloudScriptFunctions.UnlockWeaponWithShards(DataStore.LocalPlayerData.Inventory.GetShardItem(_weapon), _weaponScreenController.RefreshSelection, _weaponScreenController.RefreshSelection);
        }
        else if (_readyForUpgrade && !_locked || DataStore.LocalPlayerData.Inventory.CurrentWeapon.CatalogData == _weapon)
        {
            _mainMenuController.OpenWeaponUpgradePopup(SelectedWeapon);
        }
        else
        {
            _mainMenuController.CompareWeapons(SelectedWeapon);
        }
    }
    #endregion ButtonFunctions
}
