/*
 * Runs the gear screen of the main menu. Start finds the MainMenuController and the main camera's
 * Animator, then shows the equipped driver, wood, iron, ninja iron, wedge and putter on their club
 * cards. The click handlers pass each press to the menu controller's matching popup or to the home
 * screen. TabAnimationClosed passes the end of the tab animation on to the gear tab controller.
 */
using UnityEngine;
using NGCore.Data;

public class GearScreenController : MonoBehaviour
{
    private MainMenuController mainMenuController;
    private Animator cameraAnim;

    private enum Buttons { none, gloves, head, boots, sword };

    [Header("References")]
    public GearTabController gearTabController;

    [Header("Prefabs")]
    public GameObject clubSelectPrefab;

    [Header("Back Button")]
    public Animator backButton;

    [Header("Selected Clubs")]
    public GameObject driver;
    public GameObject wood;
    public GameObject iron;
    public GameObject ninjaIron;
    public GameObject wedge;
    public GameObject putter;

    Buttons selected = Buttons.none;


    void Start()
    {
        // Found in Start, so SetClubs and the click handlers need Start to have run.
        mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;

        cameraAnim = Camera.main.GetComponent<Animator>();

        SetClubs();
    }
	
	void Update()
    {
    }

    /// <summary>
    /// Can be called again to refresh the cards. It does nothing unless the menu controller reports
    /// IsMain, and in that case the cards keep whatever they showed.
    /// </summary>
    public void SetClubs()
    {
        if (mainMenuController.IsMain())
        {
            SetDriver(mainMenuController.GetCurrentDriver());
            SetWood(mainMenuController.GetCurrentWood());
            SetIron(mainMenuController.GetCurrentIron());
            SetNinjaIron(mainMenuController.GetCurrentNinjaIron());
            SetWedge(mainMenuController.GetCurrentWedge());
            SetPutter(mainMenuController.GetCurrentPutter());
        }
    }

    /// <summary>
    /// Each club object must carry a ClubCardController, which is given the club to show.
    /// </summary>
    private void SetDriver(GolfClub club)
    {
        driver.GetComponent<ClubCardController>().SetClub(club);
    }
    private void SetWood(GolfClub club)
    {
        wood.GetComponent<ClubCardController>().SetClub(club);
    }
    private void SetIron(GolfClub club)
    {
        iron.GetComponent<ClubCardController>().SetClub(club);
    }
    private void SetNinjaIron(GolfClub club)
    {
        ninjaIron.GetComponent<ClubCardController>().SetClub(club);
    }
    private void SetWedge(GolfClub club)
    {
        wedge.GetComponent<ClubCardController>().SetClub(club);
    }
    private void SetPutter(GolfClub club)
    {
        putter.GetComponent<ClubCardController>().SetClub(club);
    }

    /// <summary>
    /// Each click handler only opens the menu controller's popup for that club slot.
    /// </summary>
    public void DriverClicked()
    {
        mainMenuController.OpenPopupDriver();
    }
    public void WoodClicked()
    {
        mainMenuController.OpenPopupWood();
    }
    public void IronClicked()
    {
        mainMenuController.OpenPopupIron();
    }
    public void NinjaIronClicked()
    {
        mainMenuController.OpenPopupNinjaIron();
    }
    public void WedgeClicked()
    {
        mainMenuController.OpenPopupWedge();
    }
    public void PutterClicked()
    {
        mainMenuController.OpenPopupPutter();
    }

    public void ClickBackButton()
    {
        mainMenuController.GoToHomeScreen();
    }

    /// <summary>
    /// Forwards to the gear tab controller so it runs its close animation.
    /// </summary>
    public void TabAnimationClosed()
    {
        gearTabController.CloseTabsAnim();
    }
}
