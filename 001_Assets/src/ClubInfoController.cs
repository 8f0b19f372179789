/*
 * Shows details for one club chosen by catalog id: name, type, icon, five level-scaled stats, an
 * optional special-property row and shard progress toward the next upgrade. SetID stores the id
 * and immediately rebuilds the display through GetClubInfo. That method reads the club catalog and
 * the local player's inventory from DataStore, takes the level from the inventory copy's custom
 * data, and then records the matching inventory item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NGCore.Data;

public class ClubInfoController : MonoBehaviour
{
    [Header("References")]
    public Image icon;
    public Text clubName;
    public Text clubType;

    public  Text powerStat; 
    public  Text accStat; 
    public  Text topSpinStat; 
    public  Text backSpinStat; 
    public  Text focusStat;
    private List<SpecialPropertyController> specialProperties = new List<SpecialPropertyController>();

    public Transform specialPropertiesLocation;

    public Slider progress;
    public Text progressText;

    private string clubID;

    InventoryItem<GolfClub> instanceClub;

    public void SetID(string ID)
    {
        clubID = ID;
        GetClubInfo();
    }

    public void GetClubInfo()
    {
        //Find in ClubCatalog
        foreach (GolfClub club in DataStore.ClubCatalog.GetItems().ToList())
        {
            if (club.ItemId == clubID)
            {
                clubName.GetComponent<Text>().text = club.DisplayName;

                // Club types outside these four cases leave the previous type text in place.
                switch (club.ClubType)
                {
                    case ClubType.Driver:
                        clubType.GetComponent<Text>().text = "Driver";
                        break;
                    case ClubType.Iron:
                        clubType.GetComponent<Text>().text = "Iron";
                        break;
                    case ClubType.Wedge:
                        clubType.GetComponent<Text>().text = "Wedge";
                        break;
                    case ClubType.Putter:
                        clubType.GetComponent<Text>().text = "Putter";
                        break;
                }

                // Level stays 1 unless an inventory club with the same catalog id carries a Level
                // entry; if several do, the last one in inventory order wins.
                int level = 1;

                foreach (InventoryItem<GolfClub> c in DataStore.LocalPlayerData.Inventory.Clubs)
                {
                    if (c.CatalogData.ItemId == club.ItemId && c.InstanceData.CustomData != null && c.InstanceData.CustomData.TryGetValue("Level", out string levelString))
                    {
                        level = Convert.ToInt32(levelString);
                    }
                }

                // Same scaling as the compare popup: catalog fraction times 100 plus 2 per level
                // above 1, so Accuracy 0.4 at level 2 shows 42.
                float increment = 2f;
                powerStat.text = ((club.Power * 100f) + (increment * (level - 1))).ToString();
                accStat.text = ((club.Accuracy * 100f) + (increment * (level - 1))).ToString();
                topSpinStat.text = ((club.TopSpin * 100f) + (increment * (level - 1))).ToString();
                backSpinStat.text = ((club.BackSpin * 100f) + (increment * (level - 1))).ToString();
                focusStat.text = ((club.Focus * 100f) + (increment * (level - 1))).ToString();

                icon.sprite = Resources.Load<Sprite>("ClubIcons/" + club.ItemId);

                if (club.SpecialProperty != SpecialProperty.None)
                {
                    specialPropertiesLocation.gameObject.SetActive(true);

                    SpecialPropertyController currSpecialProperty = Instantiate(Resources.Load<GameObject>("UI/Prefabs/SpecialProperty"), specialPropertiesLocation).GetComponent<SpecialPropertyController>();
                    currSpecialProperty.SetSpecialProperty(club.SpecialProperty, club.SpecialValue);
                    specialProperties.Add(currSpecialProperty);
                }

                else
                {
                    specialPropertiesLocation.gameObject.SetActive(false);
                }

                int shards = DataStore.LocalPlayerData.Inventory.ShardsForItem(club);
                int shardsRequired = LevelInfo.ShardsForNextUpgrade(level);

                // The slider shows the fraction of shards held toward the requirement for the
                // current level, e.g. 3 of 10 shards gives 0.3 and the text 3/10. The float casts
                // stop integer division from truncating the result to 0.
                progress.value = (float)shards / (float)shardsRequired;
                progressText.text = shards + "/" + shardsRequired;


            }
        }

        //Find in player catalog
        foreach (InventoryItem<GolfClub> club in DataStore.LocalPlayerData.Inventory.Clubs)
        {
            // This match compares the instance's ItemId, not the catalog id used above, and keeps
            // the last matching entry in instanceClub.
            if (club.InstanceData.ItemId == clubID)
            {
                instanceClub = club;
            }
        }
    }

    public void UpgradeClub()
    {
        Debug.LogError("CLUB UPGRADES HAVEN'T BEEN IMPLEMENTED YET");
    }
}
