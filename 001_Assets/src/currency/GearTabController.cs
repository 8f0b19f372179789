/*
 * Drives the gear screen's tabs for six club types, skins and weapons. A tab change first fires
 * the animator's NewTab trigger and records the target in nextTab; the tab actually opens when
 * CloseTabsAnim runs. Opening a tab greys every tab button, highlights the chosen one, sets
 * currentTab, destroys every spawned row and fills the container anew: owned clubs and then
 * unowned catalog clubs of that type, or owned skins, or owned weapons. Club tabs also put the
 * equipped club of that type on the ninja model. RefreshSelection rebuilds the current tab and
 * updates the shown currency.
 */
using NGCore.Data;
using NGCore;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GearTabController : MonoBehaviour
{
    [SerializeField]
    private GameObject clubPrefab = null;
    [SerializeField]
    private GameObject skinPrefab = null;
    [SerializeField]
    private GameObject weaponPrefab = null;

    /// <summary>
    /// Found in Start under the MainMenuController's ninja, so a MainMenuController must exist when
    /// this starts.
    /// </summary>
    private NinjaModelController ninjaModel = null;

    /// <summary>
    /// Every spawned club row, owned and unowned, so ClearClubs can destroy them on the next tab
    /// change.
    /// </summary>
    private List<ClubController> clubObjects = new List<ClubController>();

    [Header("References")]
    public Transform clubContainer;
    public Animator gearAnim;
    public GameObject scrollViewRef;
    /// <summary>
    /// currentTab is what is displayed and decides what SetClubs loads; nextTab is only the pending
    /// target waiting for CloseTabsAnim, and it starts as DRIVER, the first enum value.
    /// </summary>
    private Tabs currentTab;
    private Tabs nextTab;


    // This is for skins only
    private List<GameObject> skinObjects = new List<GameObject>();
    private List<GameObject> weaponObjects = new List<GameObject>();

    [Header("Tab Buttons")]
    public Image driverTab;
    public Image woodTab;
    public Image ironTab;
    public Image ninjaIronTab;
    public Image wedgeTab;
    public Image putterTab;

    public Image skinTab;
    public Image weaponTab;

    /// <summary>
    /// Assigned whole to the chosen tab's Button.colors, after CloseAllTabs has given all eight
    /// buttons the deactivated block below.
    /// </summary>
    [Header("Active Tab Colour")]


    public ColorBlock activeColorBlock;

    [Header("Deativated Tab Colour")]
    public ColorBlock deactivedColorBlock;

    /// <summary>
    /// ChangeTab maps its strings to these values, while SetClubs, CloseTabsAnim and
    /// RefreshSelection switch on them, so a new tab needs a case in each.
    /// </summary>
    public enum Tabs
    {
        DRIVER,
        WOOD,
        IRON,
        NINJAIRON,
        WEDGE,
        PUTTER,
        SKIN,
        WEAPON,
    }

    private void Start()
    {
        ninjaModel = FindObjectOfType<MainMenuController>().ninja.GetComponentInChildren<NinjaModelController>();
        // Opens the driver tab directly, without the NewTab trigger, so the screen starts
        // populated.
        OpenDriverTab(false);
    }

    /// <summary>
    /// Takes a tab name; only the exact strings below are recognised, with "Skins" and "Weapons"
    /// plural. Any other string still fires the trigger but leaves nextTab as it was, so the
    /// previous target reopens.
    /// </summary>
    public void ChangeTab(string tab)
    {
        gearAnim.SetTrigger("NewTab");

        switch (tab)
        {
            case "Driver":
                nextTab = GearTabController.Tabs.DRIVER;
                break;
                case "Wood":
                nextTab = GearTabController.Tabs.WOOD;
                break;
                case "Iron":
                nextTab = GearTabController.Tabs.IRON;
                break;
                case "NinjaIron":
                nextTab = GearTabController.Tabs.NINJAIRON;
                break;
                case "Wedge":
                nextTab = GearTabController.Tabs.WEDGE;
                break;
                case "Putter":
                nextTab = GearTabController.Tabs.PUTTER;
                break;
                case "Skins":
                nextTab = GearTabController.Tabs.SKIN;
                break;
                case "Weapons":
                nextTab = Tabs.WEAPON;
                break;
        }
    }

    private void OpenDriverTab(bool anim = true)
    {
        CloseAllTabs();
        driverTab.GetComponent<Button>().colors = activeColorBlock;
        // currentTab must be set before SetClubs, which picks the club type from it.
        currentTab = Tabs.DRIVER;

        // Clears clubs, skins and weapons alike, since the previous tab may have shown any of them
        // in the same container.
        ClearObjects();
        SetClubs();

        // Shows the currently equipped driver on the model; the wood, iron, ninja iron, wedge and
        // putter tabs do the same for their type, while the skin and weapon tabs leave the model
        // as it is.
        ninjaModel.SetClub(DataStore.LocalPlayerData.Inventory.CurrentDriver.CatalogData);
    }
    private void OpenWoodTab()
    {
        CloseAllTabs();
        woodTab.GetComponent<Button>().colors = activeColorBlock;
        currentTab = Tabs.WOOD;
        ClearObjects();
        SetClubs();

        ninjaModel.SetClub(DataStore.LocalPlayerData.Inventory.CurrentWood.CatalogData);
    }
    private void OpenIronTab()
    {
        CloseAllTabs();
        ironTab.GetComponent<Button>().colors = activeColorBlock;
        currentTab = Tabs.IRON;
        ClearObjects();
        SetClubs();

        ninjaModel.SetClub(DataStore.LocalPlayerData.Inventory.CurrentIron.CatalogData);
    }
    private void OpenNinjaIronTab()
    {
        CloseAllTabs();
        ninjaIronTab.GetComponent<Button>().colors = activeColorBlock;
        currentTab = Tabs.NINJAIRON;
        ClearObjects();
        SetClubs();

        ninjaModel.SetClub(DataStore.LocalPlayerData.Inventory.CurrentNinjaIron.CatalogData);
    }
    private void OpenWedgeTab()
    {
        CloseAllTabs();
        wedgeTab.GetComponent<Button>().colors = activeColorBlock;
        currentTab = Tabs.WEDGE;
        ClearObjects();
        SetClubs();

        ninjaModel.SetClub(DataStore.LocalPlayerData.Inventory.CurrentWedge.CatalogData);
    }
    private void OpenPutterTab()
    {
        CloseAllTabs();
        putterTab.GetComponent<Button>().colors = activeColorBlock;
        currentTab = Tabs.PUTTER;
        ClearObjects();
        SetClubs();

        ninjaModel.SetClub(DataStore.LocalPlayerData.Inventory.CurrentPutter.CatalogData);
    }
    private void OpenSkinsTab()
    {
        CloseAllTabs();
        skinTab.GetComponent<Button>().colors = activeColorBlock;
        currentTab = Tabs.SKIN;

        ClearObjects();
        SetSkins();
    }

    private void OpenWeaponsTab()
    {
        CloseAllTabs();
        weaponTab.GetComponent<Button>().colors = activeColorBlock;
        currentTab = Tabs.WEAPON;

        ClearObjects();
        SetWeapons();
    }

    private void CloseAllTabs(bool anim = true)
    {
        driverTab.GetComponent<Button>().colors = deactivedColorBlock;
        woodTab.GetComponent<Button>().colors = deactivedColorBlock;
        ironTab.GetComponent<Button>().colors = deactivedColorBlock;
        ninjaIronTab.GetComponent<Button>().colors = deactivedColorBlock;
        wedgeTab.GetComponent<Button>().colors = deactivedColorBlock;
        putterTab.GetComponent<Button>().colors = deactivedColorBlock;
        skinTab.GetComponent<Button>().colors = deactivedColorBlock;
        weaponTab.GetComponent<Button>().colors = deactivedColorBlock;
    }


    /// <summary>
    /// Nothing in this class calls it; it opens whatever nextTab holds, rebuilding the list even
    /// when that equals currentTab.
    /// </summary>
    public void CloseTabsAnim()
    {
        switch (nextTab)
        {
            case Tabs.DRIVER: OpenDriverTab(); break;
            case Tabs.WOOD: OpenWoodTab(); break;
            case Tabs.IRON: OpenIronTab(); break;
            case Tabs.NINJAIRON: OpenNinjaIronTab(); break;
            case Tabs.WEDGE: OpenWedgeTab(); break;
            case Tabs.PUTTER: OpenPutterTab(); break;
            case Tabs.SKIN: OpenSkinsTab(); break;
            case Tabs.WEAPON: OpenWeaponsTab(); break;
        }
    }

    private void ClearObjects()
    {
        ClearClubs();
        ClearSkins();
        ClearWeapons();
    }

    /// <summary>
    /// The list is emptied right away so the next clear does not revisit destroyed rows; the rows
    /// themselves disappear at the end of the frame, as Unity's Destroy defers removal.
    /// </summary>
    private void ClearClubs()
    {
        //Destroy existing objects
        foreach (var club in clubObjects)
        {
            Destroy(club.gameObject);
        }
        clubObjects.Clear();
    }
    private void ClearSkins()
    {
        //Destroy existing objects
        foreach (var skin in skinObjects)
        {
            Destroy(skin);
        }
        skinObjects.Clear();
    }

    private void ClearWeapons()
    {
        //Destroy existing objects
        foreach (var weapon in weaponObjects)
        {
            Destroy(weapon);
        }
        weaponObjects.Clear();
    }

    private void SetClubs()
    {
        ClubController item;

        IList<InventoryItem<GolfClub>> items;
        // Only the six club tabs have a club type; for skins or weapons it logs an error and
        // returns before spawning anything.
        switch (currentTab)
        {
            case Tabs.DRIVER:
                items = DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Driver);
                break;
            case Tabs.WOOD:
                items = DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Wood);
                break;
            case Tabs.IRON:
                items = DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Iron);
                break;
            case Tabs.NINJAIRON:
                items = DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.NinjaIron);
                break;
            case Tabs.WEDGE:
                items = DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Wedge);
                break;
            case Tabs.PUTTER:
                items = DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Putter);
                break;
            default:
                Debug.LogError($"No club type for tab {currentTab}");
                return;
        }

        // Create prefabs from selection
        foreach (InventoryItem<GolfClub> i in items)
        {
            item = Instantiate<GameObject>(clubPrefab, clubContainer).GetComponent<ClubController>();
            item.SetClub(i);
            clubObjects.Add(item);


            // An owned club with no Level entry, or with no custom data at all, is initialised
            // through CloudScriptFunctions; its row has already been set up from the data as it
            // was before this call.
            if (i.InstanceData.CustomData == null || !i.InstanceData.CustomData.ContainsKey("Level"))
            {
                CloudScriptFunctions.InitItemLevel(i.InstanceData);
            }
        }

        var allClubs = DataStore.ClubCatalog.GetItems();

        switch (currentTab)
        {
            case Tabs.DRIVER:
                SetupAllClubs(items, allClubs, ClubType.Driver);
                break;
            case Tabs.WOOD:
                SetupAllClubs(items, allClubs, ClubType.Wood);
                break;
            case Tabs.IRON:
                SetupAllClubs(items, allClubs, ClubType.Iron);
                break;
            case Tabs.NINJAIRON:
                SetupAllClubs(items, allClubs, ClubType.NinjaIron);
                break;
            case Tabs.WEDGE:
                SetupAllClubs(items, allClubs, ClubType.Wedge);
                break;
            case Tabs.PUTTER:
                SetupAllClubs(items, allClubs, ClubType.Putter);
                break;
        }
    }

    /// <summary>
    /// Adds a row for each catalog club of the given type that no owned item points to, passing
    /// true to SetClub for these. Catalog entries are compared with == against each owned item's
    /// CatalogData. Example: with 5 catalog drivers and 2 different ones owned, SetClubs makes 2
    /// owned rows and this adds 3; owning two copies of one driver gives 2 owned rows plus 4 here.
    /// </summary>
    private void SetupAllClubs(IList<InventoryItem<GolfClub>> clubs, ICollection<GolfClub> allClubs, ClubType type)
    {        
        foreach (var c in allClubs)
        {
            if (c.ClubType == type)
            {
                bool alreadyObtained = false;
                foreach (var ownedClub in clubs)
                {
                    if (c == ownedClub.CatalogData)
                    {
                        alreadyObtained = true;
                    }
                }
                if (!alreadyObtained)
                {
                    var item = Instantiate<GameObject>(clubPrefab, clubContainer).GetComponent<ClubController>();
                    item.SetClub(c, true);
                    clubObjects.Add(item);
                }
            }
        }
    }

    private void SetSkins()
    {

        // Skins and weapons list only owned items, with no unowned catalog pass as for clubs, and
        // both go into the club container.
        foreach (InventoryItem<NinjaSkin> i in DataStore.LocalPlayerData.Inventory.Skins)
        {

            GameObject item = Instantiate(skinPrefab, clubContainer);
            item.GetComponent<SkinController>().SetSkin(i);
            skinObjects.Add(item);

        }

    }

    private void SetWeapons()
    {

        foreach (var i in DataStore.LocalPlayerData.Inventory.Weapons)
        {

            GameObject item = Instantiate(weaponPrefab, clubContainer);
            item.GetComponent<WeaponController>().SetWeapon(i);
            weaponObjects.Add(item);

        }
    }

    /// <summary>
    /// Rebuilds the open tab from the current inventory without the NewTab animation, then has the
    /// MainMenuController, if one exists, update the currency display.
    /// </summary>
    public void RefreshSelection()
    {
        switch (currentTab)
        {
            case Tabs.DRIVER:
                OpenDriverTab(true);
                break;
            case Tabs.IRON:
                OpenIronTab();
                break;
            case Tabs.NINJAIRON:
                OpenNinjaIronTab();
                break;
            case Tabs.PUTTER:
                OpenPutterTab();
                break;
            case Tabs.SKIN:
                OpenSkinsTab();
                break;
            case Tabs.WEDGE:
                OpenWedgeTab();
                break;
            case Tabs.WOOD:
                OpenWoodTab();
                break;
            case Tabs.WEAPON:
                OpenWeaponsTab();
                break;
        }

        MainMenuController controller = FindObjectOfType<MainMenuController>();
        if (controller)
        {
            controller.UpdateCurrency();
        }
    }
}
