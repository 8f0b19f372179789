/*
 * Drives one club tile in the club selection list. SetClub reads the player's shard count and the
 * level rules to choose between an upgrade or unlock label and a shard progress bar, reads the
 * level from the instance's custom data, and enables or disables the tile's button. ClubSelected
 * then uses the stored locked and ready flags to either unlock the club through cloud script, open
 * the upgrade popup, or open the compare popup. CheckSelected shows the banner only while this
 * club is the one equipped for its club type.
 */
using NGCore;
using NGCore.Data;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class ClubController : MonoBehaviour
{
    private MainMenuController _mainMenuController;
    private GearTabController _gearTabController;
    
    public Image clubImage;
    public Text clubNameText;
    public GameObject selectedBanner;
	public GameObject lockedIcon;
    public Slider progress;
	public Text progressText;
	public Text levelText;
    
	private InventoryItem<GolfClub> _selectedClub;
	private int _shardsNeeded = 0;
	private bool _locked = false;
	private bool _readyForUpgrade = false;

	void Start()
    {
        _mainMenuController = FindObjectOfType<MainMenuController>();
        _gearTabController = FindObjectOfType<GearTabController>();
    }

    /// <summary>
    /// LevelInfo fills _shardsNeeded through an out parameter on both paths, so the progress block
    /// below uses whichever requirement was checked.
    /// </summary>
    public void SetClub(InventoryItem<GolfClub> club, bool locked = false)
    {
        _selectedClub = club;
        clubNameText.text = club.CatalogData.DisplayName;
        SetImage(club.CatalogData.ItemId);
		_locked = locked;
		
		var shards = DataStore.LocalPlayerData.Inventory.ShardsForItem(club.CatalogData);
		if (!locked)
		{
			int curLevel;
			if (LevelInfo.CanUpgrade(club.InstanceData, out _shardsNeeded, out curLevel))
			{
				_readyForUpgrade = true;
				progressText.text = "Upgrade";
			}
		}
		else
		{
			if (LevelInfo.CanUnlock(club.CatalogData, out _shardsNeeded))
			{
				_readyForUpgrade = true;
				progressText.text = "Unlock";
			}
		}
		
		// When a requirement exists, the shard count replaces the Upgrade or Unlock label. For
		// example, 3 shards with 10 needed gives a slider value of 0.3 and the text "3/10".
		if (_shardsNeeded != 0)
		{
			progress.value = (float)shards / (float)_shardsNeeded;
			progressText.text = shards + "/" + _shardsNeeded;
		}

		if (locked)
		{
			levelText.text = "";
		}
		else
		{
			string levelString;
			// Unlocked clubs without a "Level" entry in their custom data show Level 1, and locked
			// clubs show no level.
			if (club.InstanceData.CustomData != null && club.InstanceData.CustomData.TryGetValue("Level", out levelString))
			{
				levelText.text = "Level " + levelString;
			}
			else
			{
				levelText.text = "Level 1";
			}
		}
		
		// A locked club stays clickable when it has enough shards, so that it can be unlocked from
		// the tile.
		if (locked && _readyForUpgrade == false)
		{
			lockedIcon.SetActive(true);
			GetComponent<Button>().interactable = false;
		}
		else
		{
			GetComponent<Button>().interactable = true;
			lockedIcon.SetActive(false);
		}
		
        CheckSelected();
    }

    public void SetClub(GolfClub club, bool locked = false)
    {
        // Wraps a catalog-only club in a new, empty ItemInstance, so the level and upgrade checks
        // run on blank instance data.
        ItemInstance inst = new ItemInstance();
        InventoryItem<GolfClub> itm = new InventoryItem<GolfClub>(club, inst);
        SetClub(itm, locked);
    }
    
    public void CheckSelected()
    {
        // Compares against the player's equipped club for this tile's ClubType.
        if (DataStore.LocalPlayerData.Inventory.CurrentClubs[_selectedClub.CatalogData.ClubType] == _selectedClub)
        {
            selectedBanner.SetActive(true);
        }
        else
        {
            selectedBanner.SetActive(false);
        }
    }

    private void SetImage(string id)
    {
        Sprite sprite = Resources.Load<Sprite>("ClubIcons/" + id);
        if (!sprite)
        {
            sprite = Resources.Load<Sprite>("ClubIcons/DefaultClub");
        }
        clubImage.sprite = sprite;
    }

    public void ClubSelected()
    {
        if (_readyForUpgrade && _locked)
        {
            // The button is disabled before the unlock request. Both callbacks refresh the gear
            // tab selection, so the list is rebuilt whether the unlock succeeds or fails.
            GetComponent<Button>().interactable = false;
            Debug.Log("Try to Unlock");
            var shardItem = DataStore.LocalPlayerData.Inventory.GetShardItem(_selectedClub.CatalogData);
            CloudScriptFunctions.UnlockClubWithShards(shardItem, () => _gearTabController.RefreshSelection(), () => _gearTabController.RefreshSelection());
        }
        else if (_readyForUpgrade && !_locked || DataStore.LocalPlayerData.Inventory.CurrentClubs[_selectedClub.CatalogData.ClubType] == _selectedClub)
        {
            Debug.Log("Upgrade");
            _mainMenuController.OpenClubUpgradePopup(_selectedClub);
        }
        else
        {
            _mainMenuController.SetSelectClub(_selectedClub);
            _mainMenuController.OpenPopupCompare(_locked, _readyForUpgrade);
        }
    }
}
