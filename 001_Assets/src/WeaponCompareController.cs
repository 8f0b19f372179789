using UnityEngine;
using UnityEngine.UI;
using NGCore.Data;

public class WeaponCompareController : MonoBehaviour
{
    [Header("Current Weapon")]
    public Text currName;
    public Image currIcon;
    public Text currDamage;
    public Text currHealth;
    public Text currSpeed;

    [Header("Selected Weapon")]
    public Text selectName;
    public Image selectIcon;
    public Text selectDamage;
    public Text selectHealth;
    public Text selectSpeed;

    private InventoryItem<Weapon> selectWeaponItem;
    private WeaponStats currStats;
    private WeaponStats selectStats;

    public void SetCurrWeapon(InventoryItem<Weapon> weapon)
    {
        currStats = LevelInfo.GetWeaponLeveledStats(weapon, true);

        currName.text = weapon.CatalogData.DisplayName;
        currIcon.sprite = Resources.Load<Sprite>("WeaponIcons/" + weapon.CatalogData.ItemId);
        currDamage.text = currStats.damage.ToString();
        currHealth.text = currStats.health.ToString();
        currSpeed.text = currStats.speed.ToString();
    }

    public void SetSelectWeapon(InventoryItem<Weapon> weapon)
    {
        selectWeaponItem = weapon;
        selectStats = LevelInfo.GetWeaponLeveledStats(weapon, true);

        selectName.text = weapon.CatalogData.DisplayName;
        selectIcon.sprite = Resources.Load<Sprite>("WeaponIcons/" + weapon.CatalogData.ItemId);
        selectDamage.text = selectStats.damage.ToString();
        selectHealth.text = selectStats.health.ToString();
        selectSpeed.text = selectStats.speed.ToString();
    }

    public void CompareStats()
    {
        SetColor(selectDamage, selectStats.damage, currStats.damage);
        SetColor(selectHealth, selectStats.health, currStats.health);
        SetColor(selectSpeed, selectStats.speed, currStats.speed);
    }

    private void SetColor(Text text, float select, float curr)
    {
        if (select > curr)
        {
            text.color = new Color32(0, 255, 0, 255);
        }
        else if (select < curr)
        {
            text.color = new Color32(255, 0, 0, 255);
        }
    }

    public void ClickCancel()
    {
        GetComponent<PopupController>().CloseCurrentScreen();
    }

    public void ClickAccept()
    {
        FindObjectOfType<PlayFabManager>().SaveCurrentWeapon(selectWeaponItem);

        var weaponScreen = FindObjectOfType<WeaponScreenController>();
        if (weaponScreen)
        {
            weaponScreen.RefreshSelection();
        }

        ClickCancel();
    }
}
