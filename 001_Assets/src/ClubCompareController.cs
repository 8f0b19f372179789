/*
 * Fills a two-column comparison popup for golf clubs: the club in use on one side and a candidate
 * on the other, each showing name, type, icon, five level-scaled stats and an optional
 * special-property row. SetCurrClub must run before SetSelectClub, because the selected side
 * checks how many special-property rows the current side already holds to decide whether either
 * side needs a blank placeholder row. CompareStats then tints the selected side's stats.
 * ClickAccept equips the selected club through the main menu and closes the popup via the
 * PopupController on the same object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NGCore.Data;

public class ClubCompareController : MonoBehaviour
{
    /// <summary>
    /// Looked up once in Start, and ClickAccept uses both, so accepting before Start has run would
    /// hit null references.
    /// </summary>
    private MainMenuController mainMenuController;
    private GearTabController gearTabController;

    [Header("Current Club")]
    public GameObject current;
    public Text currName;
    public Text currType;
    public Image currIcon;

    public Text currPower;
    public Text currAcc;
    public Text currTop;
    public Text currBack;
    public Text currFocus;
    public Transform currSpecialPropertiesLocation;
    /// <summary>
    /// Rows instantiated under currSpecialPropertiesLocation; SetSelectClub reads this count to
    /// decide whether a blank placeholder row is needed on either side.
    /// </summary>
    private List<SpecialPropertyController> currSpecialProperties = new List<SpecialPropertyController>();

    [Header("Selected Club")]
    public GameObject selected;
    public Text selectName;
    public Text selectType;
    public Image selectIcon;

    public Text selectPower;
    public Text selectAcc;
    public Text selectTop;
    public Text selectBack;
    public Text selectFocus;
    public Transform selectSpecialPropertiesLocation;
    private List<SpecialPropertyController> selectSpecialProperties = new List<SpecialPropertyController>();

    [Header("Buttons")]
    public Button equipButton;

    /// <summary>
    /// Kept so CompareStats and ClickAccept work from the same items the display was built from.
    /// </summary>
    private InventoryItem<GolfClub> currClubItem;
    private InventoryItem<GolfClub> selectClubItem;

    /// <summary>
    /// Set by SetSelectClub when the selected club is ready for upgrade; while it is true,
    /// ClickAccept skips the equip steps.
    /// </summary>
    private bool upgrade;

    void Start()
    {
        mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
        gearTabController = FindObjectOfType<GearTabController>();
    }

    public void SetCurrClub (InventoryItem<GolfClub> club)
    {
        currClubItem = club;
        currName.text = currClubItem.CatalogData.DisplayName;

        currType.text = currClubItem.CatalogData.ClubType.ToString();

        // Level defaults to 1 when the instance has no custom data or no Level key; a Level value
        // that is not a number makes Convert.ToInt32 throw FormatException.
        int level = 1;

        if (club.InstanceData.CustomData != null && club.InstanceData.CustomData.TryGetValue("Level", out string levelString))
        {
            level = Convert.ToInt32(levelString);
        }

        // Each stat is its catalog fraction scaled to a percentage plus 2 per level above 1, e.g.
        // Power 0.5 at level 3 gives 50 + 2 * 2 = 54, while level 1 adds nothing.
        float increment = 2f;
        currPower.text = ((currClubItem.CatalogData.Power * 100f) + (increment * (level - 1))).ToString();
        currAcc.text = ((currClubItem.CatalogData.Accuracy * 100f) + (increment * (level - 1))).ToString();
        currTop.text = ((currClubItem.CatalogData.TopSpin * 100f) + (increment * (level - 1))).ToString();
        currBack.text = ((currClubItem.CatalogData.BackSpin * 100f) + (increment * (level - 1))).ToString();
        currFocus.text = ((currClubItem.CatalogData.Focus * 100f) + (increment * (level - 1))).ToString();

        // Icons are loaded from a Resources folder by catalog item id; if no sprite exists at that
        // path, Resources.Load returns null and the image is left without a sprite.
        currIcon.sprite = Resources.Load<Sprite>("ClubIcons/" + club.CatalogData.ItemId);

        // At most one special-property row is added per call, built from the shared prefab and
        // parented under the current club's container.
        if (club.CatalogData.SpecialProperty != SpecialProperty.None)
        {
            currSpecialPropertiesLocation.gameObject.SetActive(true);

            SpecialPropertyController specialProperty = Instantiate(Resources.Load<GameObject>("UI/Prefabs/SpecialProperty"), currSpecialPropertiesLocation).GetComponent<SpecialPropertyController>();
            specialProperty.SetSpecialProperty(club.CatalogData.SpecialProperty, club.CatalogData.SpecialValue);
            currSpecialProperties.Add(specialProperty);
        }

        else
        {
            currSpecialPropertiesLocation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Repeats the display steps of SetCurrClub for the candidate club, then sets the equip button
    /// and adds blank rows so that whenever one side shows a special-property row the other side
    /// shows one too.
    /// </summary>
    public void SetSelectClub (InventoryItem<GolfClub> club, bool locked, bool readyForUpgrade)
    {
        selectClubItem = club;
        selectName.text = selectClubItem.CatalogData.DisplayName;

        selectType.text = selectClubItem.CatalogData.ClubType.ToString();

        int level = 1;

        if (club.InstanceData.CustomData != null && club.InstanceData.CustomData.TryGetValue("Level", out string levelString))
        {
            level = Convert.ToInt32(levelString);
        }

        float increment = 2f;
        selectPower.text = ((selectClubItem.CatalogData.Power * 100) + (increment * (level - 1))).ToString();
        selectAcc.text = ((selectClubItem.CatalogData.Accuracy * 100) + (increment * (level - 1))).ToString();
        selectTop.text = ((selectClubItem.CatalogData.TopSpin * 100) + (increment * (level - 1))).ToString();
        selectBack.text = ((selectClubItem.CatalogData.BackSpin * 100) + (increment * (level - 1))).ToString();
        selectFocus.text = ((selectClubItem.CatalogData.Focus * 100) + (increment * (level - 1))).ToString();

        selectIcon.sprite = Resources.Load<Sprite>("ClubIcons/" + club.CatalogData.ItemId);


        // Upgrade readiness is checked first, so a club that is both locked and ready for upgrade
        // gets the Upgrade label, and the button's interactable state is not touched.
        if (readyForUpgrade)
        {
            equipButton.GetComponentInChildren<Text>().text = "Upgrade";
            upgrade = true;
        }
        else if (locked)
        {
            equipButton.interactable = false;
        }

        if (club.CatalogData.SpecialProperty != SpecialProperty.None)
        {
            selectSpecialPropertiesLocation.gameObject.SetActive(true);

            SpecialPropertyController specialProperty = Instantiate(Resources.Load<GameObject>("UI/Prefabs/SpecialProperty"), selectSpecialPropertiesLocation).GetComponent<SpecialPropertyController>();
            specialProperty.SetSpecialProperty(club.CatalogData.SpecialProperty, club.CatalogData.SpecialValue);
            selectSpecialProperties.Add(specialProperty);

            // If the current club had no special property, a blank row is added on its side to
            // pair with the selected club's row; this relies on SetCurrClub having already run.
            if (currSpecialProperties.Count == 0)
            {
                currSpecialPropertiesLocation.gameObject.SetActive(true);
                specialProperty = Instantiate(Resources.Load<GameObject>("UI/Prefabs/SpecialProperty"), currSpecialPropertiesLocation).GetComponent<SpecialPropertyController>();
                specialProperty.SetBlank();
                currSpecialProperties.Add(specialProperty);
            }
        }

        else if (currSpecialProperties.Count != 0)
        {
            // The selected club has no special property but the current one has a row, so the
            // blank row goes on the selected side instead.
            selectSpecialPropertiesLocation.gameObject.SetActive(true);
            SpecialPropertyController specialProperty = Instantiate(Resources.Load<GameObject>("UI/Prefabs/SpecialProperty"), selectSpecialPropertiesLocation).GetComponent<SpecialPropertyController>();
            specialProperty.SetBlank();
            selectSpecialProperties.Add(specialProperty);
        }

        else
        {
            // Neither side has a special-property row, so the selected container is hidden as
            // well.
            selectSpecialPropertiesLocation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Compares raw catalog values, not the level-adjusted numbers shown in the text. A higher
    /// value turns the selected stat green and a lower one red, and an equal value leaves its
    /// colour unchanged.
    /// </summary>
    public void CompareStats ()
    {
        GolfClub currClub = currClubItem.CatalogData;
        GolfClub selectClub = selectClubItem.CatalogData;

        if (selectClub.Power > currClub.Power)
        {
            selectPower.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClub.Power < currClub.Power)
        {
            selectPower.color = new Color32(255, 0, 0, 255);
        }

        if (selectClub.Accuracy > currClub.Accuracy)
        {
            selectAcc.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClub.Accuracy < currClub.Accuracy)
        {
            selectAcc.color = new Color32(255, 0, 0, 255);
        }

        if (selectClub.TopSpin > currClub.TopSpin)
        {
            selectTop.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClub.TopSpin< currClub.TopSpin)
        {
            selectTop.color = new Color32(255, 0, 0, 255);
        }

        if (selectClub.BackSpin > currClub.BackSpin)
        {
            selectBack.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClub.BackSpin < currClub.BackSpin)
        {
            selectBack.color = new Color32(255, 0, 0, 255);
        }

        if (selectClub.Focus > currClub.Focus)
        {
            selectFocus.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClub.Focus < currClub.Focus)
        {
            selectFocus.color = new Color32(255, 0, 0, 255);
        }
    }

    void GetCurrClub()
    {

    }

    public void ClickCancel ()
    {
        GetComponent<PopupController>().CloseCurrentScreen();
    }

    public void ClickAccept ()
    {
        // Equipping sets the main menu's current club, broadcasts the change, refreshes the gear
        // tab's selection and then closes the popup.
        if (!upgrade)
        {
            mainMenuController.SetCurrentClub(selectClubItem);
            EventManager.SendClubSelectionChanged(selectClubItem);
            gearTabController.RefreshSelection();

            ClickCancel();
        }
    }
}
