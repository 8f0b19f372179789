/*
 * Fills a weapon info panel. SetWeapon shows the weapon's name and an icon loaded from Resources
 * by item id, then reads a level from the local player's inventory that raises the displayed
 * damage and speed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using NGCore;
using NGCore.Data;

public class WeaponInfoController : MonoBehaviour
{
    [Header("References")]
    public Image icon;
    public Text weapName;
    public Text damageStat;
    public Text healthStat;
    public Text speedStat;
    public Transform specialPropertiesLocation;
    public Button upgrade;
    Weapon weapon;

    public void SetWeapon(Weapon weap)
    {
        weapon = weap;
        weapName.text = weap.DisplayName;
        icon.sprite = Resources.Load<Sprite>("WeaponIcons/" + weap.ItemId);
        int level = 1;
        // If several inventory entries match, the last one with a Level wins; with none, level
        // stays 1 and adds nothing.
        foreach (var item in DataStore.LocalPlayerData.Inventory.Weapons)
        {
            if(weap.ItemId == item.InstanceData.ItemId && item.InstanceData.CustomData!=null)
            {
                string levelString = "";
                if (item.InstanceData.CustomData.TryGetValue("Level", out levelString))
                {
                    // Convert.ToInt32 throws on non-numeric text.
                    level = Convert.ToInt32(levelString);
                }
            }
        }
        float deltaModifier = 1f;
        // Stats show as hundredths times 100 plus one per level above 1, so Damage 0.5 at level 3
        // shows 52.
        damageStat.text = (weap.Damage * 100f + (deltaModifier * (level - 1))).ToString();
        // Health gets no level bonus.
        healthStat.text = (weap.Health * 100f).ToString();
        speedStat.text = (weap.Speed * 100f + (deltaModifier * (level - 1))).ToString();
    }
    
}
