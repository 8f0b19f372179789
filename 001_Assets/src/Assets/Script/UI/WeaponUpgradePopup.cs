using NGCore.Data;
using UnityEngine;
using UnityEngine.UI;

// The weapon upgrade popup: current and next level stats, shard and gold cost
public class WeaponUpgradePopup : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Text weaponName;
    [SerializeField] private Image weaponAvatar;
    [SerializeField] private Text damageStat;
    [SerializeField] private Text damageStatNew;
    [SerializeField] private Text healthStat;
    [SerializeField] private Text healthStatNew;
    [SerializeField] private Text speedStat;
    [SerializeField] private Text speedStatNew;
    [SerializeField] private Text shardCost;
    [SerializeField] private Text goldCost;
    [SerializeField] private Text currLevelText;
    [SerializeField] private Text upgradeLevelText;
    [SerializeField] private Button upgradeButton;

    private InventoryItem<Weapon> _weapon;

    private bool _isWaitingForServer;

    public void SetWeapon(InventoryItem<Weapon> weapon)
    {
        _weapon = weapon;

        weaponName.text = weapon.CatalogData.DisplayName;
        weaponAvatar.sprite = Resources.Load<Sprite>(string.Format("WeaponIcons/{0}", weapon.CatalogData.ItemId));

        var currStats = LevelInfo.GetWeaponLeveledStats(weapon, true);
        var upgradeStats = LevelInfo.GetWeaponLevelUpStats(weapon, true);

        damageStat.text = currStats.damage.ToString();
        damageStatNew.text = upgradeStats.damage.ToString();

        healthStat.text = currStats.health.ToString();
        healthStatNew.text = upgradeStats.health.ToString();

        speedStat.text = currStats.speed.ToString();
        speedStatNew.text = upgradeStats.speed.ToString();

        var level = LevelInfo.GetItemLevel(weapon.InstanceData);
        currLevelText.text = level.ToString();
        upgradeLevelText.text = (level + 1).ToString();

        LevelInfo.UpgradePrice(level, out var shardsCost, out var goldNeeded);
        int shardsOwned = DataStore.LocalPlayerData.Inventory.ShardsForItem(weapon.CatalogData);
        int goldOwned = DataStore.LocalPlayerData.Gold;

        shardCost.text = string.Format("{0}/{1}", shardsOwned, shardsCost);
        goldCost.text = string.Format("{0}/{1}", goldOwned, goldNeeded);

        shardCost.color = shardsOwned >= shardsCost ? Color.green : Color.red;
        goldCost.color = goldOwned >= goldNeeded ? Color.green : Color.red;
        upgradeButton.interactable = shardsOwned >= shardsCost && goldOwned >= goldNeeded;
    }

    public void UpgradeWeapon()
    {
        if (_isWaitingForServer)
        {
            return;
        }

        _isWaitingForServer = true;

        var weaponScreen = GameObject.FindObjectOfType<WeaponScreenController>();

        CloudScriptFunctions.UpgradeItem(
            DataStore.LocalPlayerData.Inventory.GetShardItem(_weapon.CatalogData),
            ShardTypes.Weapon,
            () =>
                {
                    _isWaitingForServer = false;
                    if (weaponScreen)
                        weaponScreen.RefreshSelection();
                    SetWeapon(_weapon);
                },
            () =>
                {
                    _isWaitingForServer = false;
                    if (weaponScreen)
                        weaponScreen.RefreshSelection();
                });
    }

    public void EquipWeapon()
    {
        GameObject.FindObjectOfType<MainMenuController>().CompareWeapons(_weapon);
    }
}
