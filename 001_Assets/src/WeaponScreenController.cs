/*
 * Builds the weapon list the way the skin screen does: owned weapons with the flag false, and
 * unowned catalog weapons with the flag true. It also fills a stats panel and sets the menu
 * ninja's weapon for the currently equipped weapon. Start must find the ninja model before
 * SetWeapon runs. RefreshSelection destroys the entries, updates the currency display, rebuilds
 * the list and then re-applies the selection.
 */
using System;
using System.Collections.Generic;
using NGCore.Data;
using UnityEngine;
using UnityEngine.UI;

public class WeaponScreenController : MonoBehaviour
{
    [Header("References")] 
    public Transform weaponContent;
    
    [Header("Prefabs")] 
    public GameObject weaponPrefab;

    [Header("Weapon Stats")] 
    public Image weaponImage;
    public Text nameText;
    public Text damageText;
    public Text healthText;
    public Text speedText;

    /// <summary>
    /// The reference is readonly, but the contents are cleared and refilled on each refresh.
    /// </summary>
    private readonly List<WeaponController> _weapons = new List<WeaponController>();

    private NinjaModelController _ninjaModel;

    // Start is called before the first frame update
    private void Start()
    {
        MainMenuController controller =  FindObjectOfType<MainMenuController>();
        // Needs a MainMenuController whose ninja has a NinjaModelController; SetWeapon depends on
        // it.
        _ninjaModel = controller.ninja.GetComponentInChildren<NinjaModelController>();

        SetWeapons();
    }

    private void SetWeapons()
    {
        var ownedWeapons = DataStore.LocalPlayerData.Inventory.Weapons;

        List<Weapon> weaponCatalogData = new List<Weapon>();

        foreach (InventoryItem<Weapon> ownedWeapon in ownedWeapons)
        {
            var weaponControl = Instantiate(weaponPrefab, weaponContent).GetComponent<WeaponController>();
            weaponControl.SetWeapon(ownedWeapon, false);
            _weapons.Add(weaponControl);
            weaponCatalogData.Add(ownedWeapon.CatalogData);

            // The owned entry that matches the equipped weapon fills the panel while the list is
            // being built.
            if (weaponControl.SelectedWeapon == DataStore.LocalPlayerData.Inventory.CurrentWeapon)
            {
                SetWeapon(ownedWeapon);
            }
        }

        // Unowned catalog weapons get entries but are never checked against the equipped weapon
        // here.
        foreach (var weaponCatalogItem in DataStore.WeaponCatalog.GetItems())
        {
            if (!weaponCatalogData.Contains(weaponCatalogItem))
            {
                var weaponControl = Instantiate(weaponPrefab, weaponContent).GetComponent<WeaponController>();
                _weapons.Add(weaponControl);
                weaponControl.SetWeapon(weaponCatalogItem, true);
            }
        }
    }

    /// <summary>
    /// The first matching entry wins. If none matches, the panel keeps whatever it showed before.
    /// </summary>
    private void CheckSelected()
    {
        foreach (WeaponController weapon in _weapons)
        {
            if (weapon.SelectedWeapon == DataStore.LocalPlayerData.Inventory.CurrentWeapon)
            {
                SetWeapon(weapon.SelectedWeapon);
                return;
            }
        }
    }

    private void SetWeapon(InventoryItem<Weapon> weapon)
    {
        weaponImage.sprite = Resources.Load<Sprite>("WeaponIcons/" + weapon.CatalogData.ItemId);
        nameText.text = weapon.CatalogData.DisplayName;
        
        // The leveled stats come from LevelInfo with its flag set to true, and they fill the three
        // stat texts.
        WeaponStats stats = LevelInfo.GetWeaponLeveledStats(weapon, true);
        damageText.text = stats.damage.ToString();
        healthText.text = stats.health.ToString();
        speedText.text = stats.speed.ToString();
        
        _ninjaModel.SetWeapon(weapon.CatalogData);
    }

    public void RefreshSelection()
    {
        foreach (WeaponController weapon in _weapons)
        {
            Destroy(weapon.gameObject);
        }

        // The currency update is skipped when no MainMenuController is present.
        MainMenuController mainMenuController = FindObjectOfType<MainMenuController>();
        if (mainMenuController)
        {
            mainMenuController.UpdateCurrency();
        }
        
        _weapons.Clear();

        SetWeapons();
        // Runs after the rebuild, so it matches against the new entries.
        CheckSelected();
    }
}
