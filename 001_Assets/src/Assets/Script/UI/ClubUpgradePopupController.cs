/*
 * Fills the club upgrade popup from one inventory club. It shows the club's name, type, icon,
 * current and next-level stats, current and next level, and the shard and gold cost against what
 * the local player owns. The upgrade button is enabled only when both costs are covered. SetClub
 * must run before UpgradeClub or EquipClub, because both use the stored _club. UpgradeClub starts
 * a cloud script upgrade and ignores further presses until one of its two callbacks runs; each
 * callback clears the flag and refreshes the gear tab's selection. EquipClub hands the club to the
 * main menu and opens its compare popup.
 */
using NGCore.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ye' ole' Club Upgrade popup :)
/// </summary>
public class ClubUpgradePopupController : MonoBehaviour
{
    #region

    [SerializeField]
    [Header("References")]
    private Text clubName;

    [SerializeField]
    private Text clubType;

    [SerializeField]
    private Image clubAvatar;

    [SerializeField]
    private Text powerStat;

    [SerializeField]
    private Text powerStatNew;

    [SerializeField]
    private Text accStat;

    [SerializeField]
    private Text accStatNew;

    [SerializeField]
    private Text topSpinStat;

    [SerializeField]
    private Text topSpinStatNew;

    [SerializeField]
    private Text backStat;

    [SerializeField]
    private Text backStatNew;

    [SerializeField]
    private Text focusStat;

    [SerializeField]
    private Text focusStatNew;

    [SerializeField]
    private Text shardCost;

    [SerializeField]
    private Text goldCost;

    [SerializeField]
    private Text currLevelText;

    [SerializeField]
    private Text upgradeLevelText;

    [SerializeField]
    private Button upgradeButton;

    #endregion

    private InventoryItem<GolfClub> _club;

    private ClubStats _currStats;

    private ClubStats _upgradeStats;

    private UpgradeCost _shards;

    private UpgradeCost _gold;

    /// <summary>
    /// Set when an upgrade request is sent and cleared by either callback, so repeated button
    /// presses during the round trip send nothing.
    /// </summary>
    private bool _isWaitingForServer;

    public void SetClub(InventoryItem<GolfClub> golfClub)
    {
        _club = golfClub;

        clubName.text = _club.CatalogData.DisplayName;
        clubType.text = _club.CatalogData.ClubType.ToString();
        // The icon is looked up in Resources at "ClubIcons/" plus the catalog ItemId. If no sprite
        // exists at that path, Resources.Load returns null and the image shows no sprite.
        clubAvatar.sprite = Resources.Load<Sprite>(string.Format("ClubIcons/{0}", _club.CatalogData.ItemId));

        currLevelText.text = LevelInfo.GetItemLevel(golfClub.InstanceData).ToString();

        _currStats = LevelInfo.GetClubLeveledStats(golfClub, true);
        _upgradeStats = LevelInfo.GetClubLevelUpStats(golfClub, true);

        powerStat.text = _currStats.power.ToString();
        powerStatNew.text = _upgradeStats.power.ToString();

        accStat.text = _currStats.accuracy.ToString();
        accStatNew.text = _upgradeStats.accuracy.ToString();

        topSpinStat.text = _currStats.topSpin.ToString();
        topSpinStatNew.text = _upgradeStats.topSpin.ToString();

        backStat.text = _currStats.backSpin.ToString();
        backStatNew.text = _upgradeStats.backSpin.ToString();

        focusStat.text = _currStats.focus.ToString();
        focusStatNew.text = _upgradeStats.focus.ToString();

        // UpgradeCost is a struct kept in a field, so assigning _shards.Owned changes the field in
        // place. Copying it into a local first would lose these writes.
        _shards.Owned = DataStore.LocalPlayerData.Inventory.ShardsForItem(_club.CatalogData);
        _gold.Owned = DataStore.LocalPlayerData.Gold;

        var level = LevelInfo.GetItemLevel(golfClub.InstanceData);

        currLevelText.text = level.ToString();
        upgradeLevelText.text = (level + 1).ToString();

        // Both costs are written through out parameters straight into the struct fields, for the
        // level the club has now rather than the level shown as the upgrade target.
        LevelInfo.UpgradePrice(level, out _shards.Cost, out _gold.Cost);

        // Update upgrade cost UI
        shardCost.text = string.Format("{0}/{1}", _shards.Owned, _shards.Cost);
        // Each cost label reads "owned/needed", for example 5/10 when the player holds 5 shards
        // and the upgrade needs 10.
        goldCost.text = string.Format("{0}/{1}", _gold.Owned, _gold.Cost);

        // UI Updates
        currLevelText.text = level.ToString();
        upgradeLevelText.text = (level + 1).ToString();

        // The button starts enabled, and either shortfall disables it. With 5/10 shards and
        // 300/200 gold, the shard label turns red, the gold label turns green, and the button ends
        // disabled.
        upgradeButton.interactable = true;
        if (_shards.Owned >= _shards.Cost)
        {
            shardCost.color = Color.green;
        }
        else
        {
            shardCost.color = Color.red;
            upgradeButton.interactable = false;
        }

        if (_gold.Owned >= _gold.Cost)
        {
            goldCost.color = Color.green;
        }
        else
        {
            goldCost.color = Color.red;
            upgradeButton.interactable = false;
        }
    }

    public void UpgradeClub()
    {
        if (_isWaitingForServer)
        {
            return;
        }

        _isWaitingForServer = true;

        // The gear tab is found once, when the request is sent, and both callbacks capture that
        // same reference.
        var gearTab = GameObject.FindObjectOfType<GearTabController>();

        CloudScriptFunctions.UpgradeItem(
            DataStore.LocalPlayerData.Inventory.GetShardItem(_club.CatalogData),
            ShardTypes.GolfClub,
            () => 
                {
                    _isWaitingForServer = false;
                    gearTab.RefreshSelection();
                },
            () =>
                {
                    _isWaitingForServer = false;
                    gearTab.RefreshSelection();
                });
    }

    /// <summary>
    /// Gives the stored club to the main menu as the selected club, then opens the compare popup.
    /// </summary>
    public void EquipClub()
    {
        var main = GameObject.FindObjectOfType<MainMenuController>();
        main.SetSelectClub(_club);
        main.OpenPopupCompare(false, false);
    }

    /// <summary>
    /// Pairs the amount the player holds in one currency with the amount the upgrade needs in it.
    /// One instance is kept for shards and one for gold.
    /// </summary>
    private struct UpgradeCost
    {
        public int Owned; // Gold or shards owned
        public int Cost; // Gold or shards needed
    }
}
