/*
 * Runs the main menu: it swaps full-screen menu pages under menuCanvas, opens and tracks popups,
 * animates the bottom bar buttons, and hands control to MainController for matchmaking, chest
 * opening and starting a game. Each public GoTo method goes through GoToScreen, which closes the
 * current page and popups and starts the button resize. It then calls a Start helper that destroys
 * the old page object, assigns Screen and instantiates the new prefab. Transitions that leave the
 * menu wait out the current page's transition time in WaitForAnim before calling MainController.
 * Every popup is added to the shared popups list, which ClosePopup, the purchase methods and the
 * tour payment callbacks walk. Gold, gems and equipped clubs are cached from DataStore; currency
 * events refresh the balances, and the club setters write changes back.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using NGCore;
using NGCore.Data;
using PlayFab;
using PlayFab.ClientModels;
using Random = UnityEngine.Random;

public partial class MainMenuController : MonoBehaviour
{
    /// <summary>
    /// Found in Start. It is null when the menu runs without a MainController, which IsMain reports
    /// and which Start, SuccessPayTour and CheckExp test before use.
    /// </summary>
    private MainController mainController;
    /// <summary>
    /// Found in Start and used here only to request experience; the purchase methods look up
    /// PlayFabManager again on their own.
    /// </summary>
    private PlayFabManager pfm;

    /// <summary>
    /// Screen starts at none, the first member, until the first StartScreen call assigns a page.
    /// Only gifts, gear, home, store and replay map to bottom bar buttons in StartShrinkGrow; other
    /// values resize nothing.
    /// </summary>
    public enum MenuScreen { none, home, gear, gifts, store, replay, course, chestOpen, matchmaking, rank, weapon, skin };

    [Header("Canvas")]
    public GameObject menuCanvas;
    public GameObject canvas;

    [Header("Scene Objects")]
    public GameObject ninja;
    public GameObject enemyPosition;

    [Header("Screen Prefabs")]
    public GameObject homeScreen;
    public GameObject gearScreen;
    public GameObject giftScreen;
    public GameObject replayScreen;
    public GameObject storeScreen;
    public GameObject courseCarousel;
    public GameObject matchmakingScreen;
    public GameObject rankScreen;
    public GameObject weaponScreen;
    public GameObject skinScreen;

    [Header("Popup Prefabs")]
    public GameObject settingsPopup;
    public GameObject optionsPopup;
    public GameObject rankPopup;
    public GameObject languagesPopup;
    public GameObject clubSelectPopup;
    public GameObject clubComparePopup;
    public GameObject clubInfoPopup;
    public GameObject storeComparePopup;
    public GameObject unablePurchasePopup;
    public GameObject currencyPurchasePopup;
    public GameObject finishUnlockPopup;
    public GameObject loadingPopup;
    public GameObject debugCoursePopup;
    public GameObject weaponInfoPopup;
    public GameObject weaponComparePopup;
    public GameObject levelUpPopup;
    public GameObject newsPopup;
    public GameObject profilePopup;
    public GameObject clubUpgradePopup;
    public GameObject weaponUpgradePopup;
    [SerializeField] private GameObject masterIntroPopup;


    [Header("Top and Bottom Bars")]
    public GameObject topBottomBars;
    public GameObject bottomBar;
    [SerializeField] private GameObject giftsButton;
    [SerializeField] private GameObject gearButton;
    [SerializeField] private GameObject homeButton;
    [SerializeField] private GameObject storeButton;
    [SerializeField] private GameObject leaderboardButton;
    [SerializeField] private GameObject offerWallButton;
    /// <summary>
    /// Width change per second applied by ShrinkGrow to both the growing and the shrinking button.
    /// </summary>
    public float growthSpeed;
    /// <summary>
    /// Set by StartShrinkGrow and cleared by ShrinkGrow once both buttons reach their target width;
    /// Update calls ShrinkGrow every frame while it is true.
    /// </summary>
    private bool shrinkGrow;
    private GameObject shrink;
    private GameObject grow;
    /// <summary>
    /// Target widths: the button of the page being left shrinks toward shrinkSize and the new
    /// page's button grows toward growSize.
    /// </summary>
    public float shrinkSize;
    public float growSize;

    public ProfileImageController profileImage;

    /// <summary>
    /// Popups opened through this class, in opening order. ClosePopup removes entries, while
    /// ClosePopups and the purchase methods only ask entries to close and leave them in the list.
    /// </summary>
    private List<NGPopup> popups = new List<NGPopup>();

    [Header("Gold and Gems")]
    private float curGold;
    private float curGems;
    public GameObject goldText;
    public GameObject gemText;
    public Text nameText;

    public GameObject newGearIcon;

    [SerializeField] private GameObject storyPopup;
    public ClientConnection clientConnectionPrefab;

    /// <summary>
    /// Assigned by GoToStoreScreen before the store page is instantiated.
    /// </summary>
    public StoreButton.StoreButtonTarget StoreTarget { get; private set; }
    public MenuScreen Screen { get; private set; }

    /// <summary>
    /// Set from the chosen hole's Path when a tour or daily challenge starts; being static, it
    /// outlives this component across scene loads.
    /// </summary>
    public static string HoleScenePath { get; set;}
    /// <summary>
    /// The page instance created by StartScreen; several transitions read its PopupController, so
    /// it must hold one.
    /// </summary>
    GameObject currentScreenObject;

    /// <summary>
    /// Equipped club per slot, copied from DataStore in Start only when a MainController exists,
    /// otherwise filled only by the setters. The getters and compare methods dereference them.
    /// </summary>
    private InventoryItem<GolfClub> currDriver;
    private InventoryItem<GolfClub> currWood;
    private InventoryItem<GolfClub> currIron;
    private InventoryItem<GolfClub> currNinjaIron;
    private InventoryItem<GolfClub> currWedge;
    private InventoryItem<GolfClub> currPutter;
    /// <summary>
    /// The club a compare popup is about; SetSelectClub must run before OpenPopupCompare reads it.
    /// </summary>
    private InventoryItem<GolfClub> selectClub;
    /// <summary>
    /// Passed to GoToMatchmaking by SuccessPayTour and to StartGame by PlayNinjaGolf.
    /// </summary>
    private int tourFee;
    private string tourColor;

    [Header("Matchmaking Screen Objects")]
    public GameObject[] spinnerLocations;
    public GameObject matchedPlayersLocations;

    private Camera mainCamera;

    private const float NinjaFadeDuration = 0.1f;
    /// <summary>
    /// Pointer position and ninja rotation captured on press; while held, the drag rotation is
    /// computed from these snapshots.
    /// </summary>
    private Vector3 touchPos;
    private Vector3 ninjaRot;
    private Fader fader;

    void OnEnable()
    {
        // Each subscription has a matching removal in OnDisable, so a disabled or destroyed menu
        // stops receiving currency and offerwall events.
        PlayFabManager.OnVirtualCurrenciesUpdated += OnVirtualCurrenciesUpdated;
        IronSourceEvents.onOfferwallAvailableEvent += OfferwallAvailableEvent;
    }

    void OnDisable()
    {
        PlayFabManager.OnVirtualCurrenciesUpdated -= OnVirtualCurrenciesUpdated;
        IronSourceEvents.onOfferwallAvailableEvent -= OfferwallAvailableEvent;
    }

    void OfferwallAvailableEvent(bool available)
    {
        Debug.Log("MainMenu OfferwallAvailableEvent: " + available);
        // Visibility follows IronSourceHelper.IsOfferWallAvailable; the event's argument is only
        // logged.
        offerWallButton.SetActive(IronSourceHelper.IsOfferWallAvailable);
    }

    // Use this for initialization
    void Awake()
    {
        // Sets the button from the current availability before any offerwall event arrives.
        offerWallButton.SetActive(IronSourceHelper.IsOfferWallAvailable);
        //Destroy the Game scene manager if it's still around
        GamePlayerManager m = FindObjectOfType<GamePlayerManager>();
        // Unity's bool conversion on objects is false both for null and for a destroyed object.
        if (m)
        {
            Destroy(m.gameObject);
        }
    }

    /// <summary>
    /// Runs as a coroutine so it can wait on the ninja's Animator without blocking the frame.
    /// </summary>
    IEnumerator Start()
    {
        mainController = FindObjectOfType<MainController>();
        mainCamera = Camera.main;
        fader = FindObjectOfType<Fader>();

        // setup ninja
        var ninjaAnimator = ninja.GetComponentInChildren<Animator>();
        // Polls once per frame until an Animator exists anywhere under the ninja; everything after
        // this, including building the home page, waits for it.
        while (ninjaAnimator == null)
        {
            ninjaAnimator = ninja.GetComponentInChildren<Animator>();
            yield return null;
        }

        // Short crossfade so the ninja settles into Idle almost at once.
        ninjaAnimator.CrossFade("Idle", 0.01f);

        pfm = FindObjectOfType<PlayFabManager>();

        if (mainController)
        {
            currDriver = DataStore.LocalPlayerData.Inventory.CurrentDriver;
            currWood = DataStore.LocalPlayerData.Inventory.CurrentWood;
            currIron = DataStore.LocalPlayerData.Inventory.CurrentIron;
            currNinjaIron = DataStore.LocalPlayerData.Inventory.CurrentNinjaIron;
            currWedge = DataStore.LocalPlayerData.Inventory.CurrentWedge;
            currPutter = DataStore.LocalPlayerData.Inventory.CurrentPutter;
            UpdateGold();
            UpdateGems();
            CheckNewGear();
        }

        if (pfm)
        {
            // Experience arrives asynchronously through CheckExp.
            pfm.GetExperience(CheckExp);
        }

        //if we have a debug scene load request, bypass the main menu controls
        if (!string.IsNullOrEmpty(DebugLoader.FORCED_SCENE_LOAD_NAME))
        {
            // With a forced debug scene the menu is skipped: no page is built, the game starts
            // with zero winnings and the story check never runs.
            Destroy(currentScreenObject);
            PlayNinjaGolf(0);
            yield break;
        }

        // Builds the home page and sets Screen to home.
        GoToHomeScreen();

        // show the 'story'
        if (PlayerPrefs.GetInt("ng_has_shown_intro", 0) == 0 && PlayFabManager.IsNewPlayer)
        {
            // The flag is written and saved before the story is shown, so it appears only once
            // even if the app quits while it is open; returning players never see it.
            PlayerPrefs.SetInt("ng_has_shown_intro", 1);
            PlayerPrefs.Save();
            storyPopup.SetActive(true);
        }
        else
        {
            storyPopup.SetActive(false);
        }
    }

    void Update()
    {
        // gyroscope
        if (SystemInfo.supportsGyroscope)
        {
            // max camera offset
            float maxDirChange = 1f;

            // Enabled every frame, so the gyroscope is on whenever the menu is updating on a
            // device that has one.
            Input.gyro.enabled = true;

            // Euler angles read back in the 0 to 360 range, so the clamps below treat values just
            // above 0 as a small positive tilt and values just below 360 as a small negative tilt.
            Vector3 offset = mainCamera.transform.rotation.eulerAngles;
            // Subtracting a tenth of the rotation rate tilts the camera against the device's
            // motion.
            offset -= Input.gyro.rotationRate / 10f;
            offset.z = 0;

            // x
            if (offset.x > maxDirChange && offset.x < 180)
            {
                // With a limit of 1 degree, an x of 5 becomes 1 and an x of 350 becomes 359, while
                // 0.5 or 359.5 pass unchanged; the camera stays within one degree of level.
                offset.x = maxDirChange;
            }
            else if (offset.x < 360 - maxDirChange && offset.x > 180)
            {
                offset.x = 360 - maxDirChange;
            }

            // y
            if (offset.y > maxDirChange && offset.y < 180)
            {
                // Same clamp for the y axis.
                offset.y = maxDirChange;
            }
            else if (offset.y < 360 - maxDirChange && offset.y > 180)
            {
                offset.y = 360 - maxDirChange;
            }

            // Roll was zeroed above, so the camera only pitches and yaws.
            mainCamera.transform.rotation = Quaternion.Euler(offset);
        }

        //move ninja for parallax in UI screens
        // dragging
        if (Screen != MenuScreen.matchmaking && Screen != MenuScreen.course)
        {
            // The press snapshot is taken once, so each later frame computes an absolute rotation
            // rather than adding to the last one.
            if (Input.GetMouseButtonDown(0))
            {
                touchPos = Input.mousePosition;
                ninjaRot = ninja.transform.rotation.eulerAngles;
            }

            if (Input.GetMouseButton(0))
            {
                // Half a degree of yaw per pixel of horizontal drag: dragging 100 pixels right
                // from the press point lowers the ninja's y rotation by 50 degrees.
                Vector3 dif = Input.mousePosition - touchPos;
                Vector3 tempRot = ninjaRot;
                tempRot.y -= dif.x / 2;
                ninja.transform.rotation = Quaternion.Euler(tempRot);
            }
        }

        // maintain rotation on matchmaking screen
        else
        {
            // On matchmaking and course pages the ninja is held at 180 degrees yaw every frame,
            // and the stored rotation is reset so a later drag starts from that pose.
            ninjaRot = new Vector3(0, 180, 0);
            ninja.transform.eulerAngles = ninjaRot;
        }

        // shrink grow buttons
        if (shrinkGrow)
        {
            ShrinkGrow();
        }
    }

    public void HideNinja()
    {
        // Without a Fader in the scene the ninja's visibility is left as it is.
        if (fader)
        {
            // Skipping an already faded-out ninja keeps a second fade coroutine from starting.
            if (fader.IsObjectFadedOut(ninja)) return;
            StartCoroutine(fader.FadeOut(ninja, NinjaFadeDuration, 0f));
        }
    }

    public void ShowNinja()
    {
        if (fader)
        {
            // Mirror guard: fading in only starts when the ninja is currently faded out.
            if (!fader.IsObjectFadedOut(ninja)) return;
            StartCoroutine(fader.FadeIn(ninja, NinjaFadeDuration, 0f));
        }
    }

    public void PlayNinjaGolf(int winnings)
    {
        // Forwards the winnings together with tourColor.
        mainController.GetComponent<MainController>().StartGame(winnings, tourColor);
    }

    public bool IsMain()
    {
        // Reports whether a MainController was found in Start.
        if (mainController)
        {
            return true;
        }
        return false;
    }

    // called after first screen has transitioned off to instantiate new screen
    private void StartScreen(MenuScreen screenType, GameObject screen)
    {
        // Screen is assigned before Instantiate, so the new page's Awake, which Unity runs inside
        // Instantiate for an active prefab, already sees the new value.
        Destroy(currentScreenObject);
        Screen = screenType;
        currentScreenObject = Instantiate(screen, menuCanvas.transform);

        // play sound
        MainMenuSoundController sound = GetComponent<MainMenuSoundController>();
        if (sound)
        {
            sound.PlayTransitionSound();
        }
    }

    private void GoToScreen(MenuScreen screenType)
    {
        // The early return only skips closing and button animation; the public callers still call
        // their Start helper, which rebuilds the page.
        if (Screen == screenType) return;

        // Asks the outgoing page to run its own closing, then asks every popup to close.
        if (currentScreenObject && currentScreenObject.GetComponent<PopupController>() != null) currentScreenObject.GetComponent<PopupController>().CloseCurrentScreen();
        ClosePopups();

        // Home clears both camera flags, and gear or weapon clear only SkinScreen; the other pages
        // leave the camera animator as it is.
        if (screenType == MenuScreen.home)
        {
            //bump the camera to the GearScreen position if that is where we are coming from
            Animator cameraAnimator = Camera.main.GetComponent<Animator>();
            cameraAnimator.SetBool("GearScreen", false);
            cameraAnimator.SetBool("SkinScreen", false);
        }
        else if (screenType == MenuScreen.gear || screenType == MenuScreen.weapon)
        {
            //Make sure that the camera is back in the correct position
            Camera.main.GetComponent<Animator>().SetBool("SkinScreen", false);
        }

        // Receives the old Screen as the button to shrink, so it must run before the Start helper
        // updates Screen; otherwise both arguments would name the new page.
        StartShrinkGrow(Screen, screenType);
    }

    #region Start Screens
    public void GoToHomeScreen()
    {
        ShowNinja();
        // The ninja is returned to idle before the page changes.
        ninja.GetComponentInChildren<NinjaModelController>().SetIdle();
        GoToScreen(MenuScreen.home);
        StartHomeScreen();
        // Runs after the page exists, so the profile image switches once the home page is in
        // place.
        profileImage.GoToHome();
    }

    private void StartHomeScreen()
    {
        StartScreen(MenuScreen.home, homeScreen);
    }

    public void GoToGearScreen()
    {
        ShowNinja();
        // Gear shows the ninja holding the equipped driver, which requires DataStore to hold a
        // current driver.
        Camera.main.GetComponent<Animator>().SetBool("GearScreen", true);
        ninja.GetComponentInChildren<NinjaModelController>().SetClub(DataStore.LocalPlayerData.Inventory.CurrentDriver.CatalogData);
        GoToScreen(MenuScreen.gear);
        StartGearScreen();
        profileImage.GoToScreen("Gear");
    }

    private void StartGearScreen()
    {
        // After this the camera ends with GearScreen true and SkinScreen false.
        Camera.main.GetComponent<Animator>().SetBool("SkinScreen", false);
        StartScreen(MenuScreen.gear, gearScreen);
    }

    public void GoToWeaponScreen()
    {
        ShowNinja();
        GoToScreen(MenuScreen.weapon);
        StartWeaponScreen();
        profileImage.GoToScreen("Weapons");
        // GoToScreen has already cleared SkinScreen for the weapon page, so this leaves the camera
        // in the same state as the gear page.
        Camera.main.GetComponent<Animator>().SetBool("GearScreen", true);
    }

    private void StartWeaponScreen()
    {
        StartScreen(MenuScreen.weapon, weaponScreen);
    }

    public void GoToSkinScreen()
    {
        ShowNinja();
        ninja.GetComponentInChildren<NinjaModelController>().SetIdle();
        GoToScreen(MenuScreen.skin);
        StartSkinScreen();
        profileImage.GoToScreen("Skin");
        // The skin page ends with SkinScreen true, and StartSkinScreen has already cleared
        // GearScreen.
        Camera.main.GetComponent<Animator>().SetBool("SkinScreen", true);
    }

    private void StartSkinScreen()
    {
        Camera.main.GetComponent<Animator>().SetBool("GearScreen", false);
        StartScreen(MenuScreen.skin, skinScreen);
    }

    public void GoToGiftScreen()
    {
        // Gifts and replay pages hide the ninja; the pages that show it call ShowNinja instead.
        HideNinja();
        GoToScreen(MenuScreen.gifts);
        StartGiftScreen();
        profileImage.GoToScreen("Gifts");
    }

    private void StartGiftScreen()
    {
        StartScreen(MenuScreen.gifts, giftScreen);
    }

    public void GoToOfferWallScreen()
    {
        // Opens the IronSource offerwall only when available; no menu page changes and Screen
        // stays as it was.
        if (!IronSource.Agent.isOfferwallAvailable())
            return;

        IronSource.Agent.showOfferwall();
    }

    public void GoToStoreScreen()
    {
        // Opening the store without a target selects the gold section.
        GoToStoreScreen(StoreButton.StoreButtonTarget.Gold);
    }

    public void GoToStoreScreen(StoreButton.StoreButtonTarget target)
    {
        // Assigned before StartStoreScreen so the new store page can read it during its startup.
        StoreTarget = target;
        GoToScreen(MenuScreen.store);
        StartStoreScreen();
        profileImage.GoToScreen("Store");
    }

    private void StartStoreScreen()
    {
        StartScreen(MenuScreen.store, storeScreen);
    }

    public void GoToRankScreen()
    {
        // The rank page neither shows nor hides the ninja, so it keeps whatever state the previous
        // page left.
        GoToScreen(MenuScreen.rank);
        StartRankScreen();
        profileImage.GoToScreen("Leaderboards");
    }

    private void StartRankScreen()
    {
        StartScreen(MenuScreen.rank, rankScreen);
    }

    public void GoToReplayScreen()
    {
        HideNinja();
        GoToScreen(MenuScreen.replay);
        StartReplayScreen();
        profileImage.GoToScreen("Replay");
    }

    private void StartReplayScreen()
    {
        StartScreen(MenuScreen.replay, replayScreen);
    }

    public void GoToCourseSelect(bool callback = false)
    {
        // The ninja is hidden even when the course page is already open.
        HideNinja();

        if (Screen == MenuScreen.course) return;

        // Unlike GoToScreen, this path neither closes popups nor animates the bar buttons; it
        // closes the current page and waits its transition time before building the carousel.
        var popup = currentScreenObject.GetComponent<PopupController>();
        float animTime = popup.GetTransitionTime();
        
        popup.CloseCurrentScreen();

        StartCoroutine(WaitForAnim(animTime, StartCourseSelect));
    }

    private void StartCourseSelect()
    {
        StartScreen(MenuScreen.course, courseCarousel);
        TourBeltController[] belts = currentScreenObject.GetComponentsInChildren<TourBeltController>();
        // Belts and resorts are paired by index up to the shorter list: with 6 belts and 4
        // resorts, only the first 4 belts are set up.
        for (int i = 0; i < belts.Length && i < DataStore.ResortData.Resorts.Count; i++)
        {
            belts[i].SetupResort(DataStore.ResortData.Resorts[i]);
        }
    }

    public void GoToChestScreen(int chest)
    {
        // Closes the current page, then after its transition time MainController takes over;
        // Screen is not changed here.
        var popup = currentScreenObject.GetComponent<PopupController>();
        float animTime = popup.GetTransitionTime();

        popup.CloseCurrentScreen();

        StartCoroutine(WaitForAnim(animTime, StartChestScreen, chest));
    }

    private void StartChestScreen(int chest)
    {
        mainController.TransitionToChestScreen(chest);
    }

    public void GoToMatchmaking(int price)
    {
        if (Screen == MenuScreen.matchmaking) return;

        var popup = currentScreenObject.GetComponent<PopupController>();
        // The transition time comes from the current page, which stays open. The loop that follows
        // removes and destroys every tracked popup; ClosePopup always removes the first entry, so
        // it ends when the list is empty.
        float animTime = popup.GetTransitionTime();

        while (popups.Count > 0) ClosePopup(popups[0].popup);
        HideBars();

        StartCoroutine(WaitForAnim(animTime, StartMatchmaking, price));
    }

    public void GoToMatchmaking(int price, string tour)
    {
        // Case-sensitive mapping from tour colour to tour name: "orange" gives OrangeBelt, while
        // "Orange", an empty string or any unknown value gives WhiteBelt.
        switch (tour)
        {
            case "white":
                MainController.SelectedTourName = "WhiteBelt";
                break;
            case "yellow":
                MainController.SelectedTourName = "YellowBelt";
                break;
            case "orange":
                MainController.SelectedTourName = "OrangeBelt";
                break;
            case "green":
                MainController.SelectedTourName = "GreenBelt";
                break;
            case "blue":
                MainController.SelectedTourName = "BlueBelt";
                break;
            case "cyan":
                MainController.SelectedTourName = "CyanBelt";
                break;
            default:
                MainController.SelectedTourName = "WhiteBelt";
                break;
        }
        
        // The tour name is set even when this early return fires.
        if (Screen == MenuScreen.matchmaking) return;

        var popup = currentScreenObject.GetComponent<PopupController>();
        float animTime = popup.GetTransitionTime();

        while (popups.Count > 0) ClosePopup(popups[0].popup);
        HideBars();

        StartCoroutine(WaitForAnim(animTime, StartMatchmaking, price));
    }

    private void StartMatchmaking(int price)
    {
        // Hands off to MainController with the entry price.
        mainController.TransitionToMatchmaking(price);
    }
    #endregion

    private IEnumerator WaitForAnim(float animTime, System.Action next)
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(animTime);

        next();
    }

    private IEnumerator WaitForAnim(float animTime, System.Action<int> next, int paramInt)
    {
        yield return new WaitForSeconds(animTime);

        next(paramInt);
    }

    public void HideBars()
    {
        // Covers every Animator under the bars, nested ones included.
        foreach (Animator animator in topBottomBars.GetComponentsInChildren<Animator>())
        {
            animator.SetTrigger("TransOut");
        }
    }
    #region OpenPopups
    public void ClosePopup(GameObject pop)
    {
        // Removes only the first entry that contains the object and destroys it. Changing the list
        // inside foreach works only because the return ends the loop at once. An object that is
        // not tracked is ignored.
        foreach (NGPopup popup in popups)
        {
            if (popup.Contains(pop))
            {
                popups.Remove(popup);
                Destroy(popup.popup);
                return;
            }
        }
    }

    public void OpenPopupLoading()
    {
        // Used by PayForTour and StartDailyChallenge while a server call runs; FailedPayTour
        // removes it along with every other popup.
        NGPopup popup = new NGPopup(NGPopup.Popups.settings, Instantiate(loadingPopup, menuCanvas.transform));
        popups.Add(popup);
    }

    public void OpenPopupSettings()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.settings, Instantiate(settingsPopup, menuCanvas.transform));
        popups.Add(popup);
    }

    public void OpenPopupOptions()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.options, Instantiate(optionsPopup, menuCanvas.transform));
        popups.Add(popup);
    }

    public void OpenPopupRank()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.rank, Instantiate(rankPopup, menuCanvas.transform));
        popups.Add(popup);
    }

    public void OpenPopupLanguages()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.languages, Instantiate(languagesPopup, menuCanvas.transform));
        popups.Add(popup);
    }

    public void OpenPopupDriver()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubSelect, Instantiate(clubSelectPopup, menuCanvas.transform));
        popups.Add(popup);
        // The club type is set before the matching Init call on the same ClubSelectController.
        popup.popup.GetComponent<ClubSelectController>().SetClubType("Driver");
        popup.popup.GetComponent<ClubSelectController>().InitDriver();
    }

    public void OpenPopupWood()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubSelect, Instantiate(clubSelectPopup, menuCanvas.transform));
        popups.Add(popup);
        popup.popup.GetComponent<ClubSelectController>().SetClubType("Wood");
        popup.popup.GetComponent<ClubSelectController>().InitWood();
    }

    public void OpenPopupIron()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubSelect, Instantiate(clubSelectPopup, menuCanvas.transform));
        popups.Add(popup);
        popup.popup.GetComponent<ClubSelectController>().SetClubType("Iron");
        popup.popup.GetComponent<ClubSelectController>().InitIron();
    }

    public void OpenPopupNinjaIron()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubSelect, Instantiate(clubSelectPopup, menuCanvas.transform));
        popups.Add(popup);
        popup.popup.GetComponent<ClubSelectController>().SetClubType("NinjaIron");
        popup.popup.GetComponent<ClubSelectController>().InitNinjaIron();
    }

    public void OpenPopupWedge()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubSelect, Instantiate(clubSelectPopup, menuCanvas.transform));
        popups.Add(popup);
        popup.popup.GetComponent<ClubSelectController>().SetClubType("Wedge");
        popup.popup.GetComponent<ClubSelectController>().InitWedge();
    }

    public void OpenPopupPutter()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubSelect, Instantiate(clubSelectPopup, menuCanvas.transform));
        popups.Add(popup);
        popup.popup.GetComponent<ClubSelectController>().SetClubType("Putter");
        popup.popup.GetComponent<ClubSelectController>().InitPutter();
    }

    public void OpenPopupClubInfo(string clubID)
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubSelect, Instantiate(clubInfoPopup, menuCanvas.transform));
        popups.Add(popup);
        // The popup is tracked first, then given the club ID to show.
        popup.popup.GetComponent<ClubInfoController>().SetID(clubID);
    }

    public void OpenPopupWeaponInfo(Weapon weap)
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubSelect, Instantiate(weaponInfoPopup, menuCanvas.transform));
        popups.Add(popup);
        // Weapon info reuses the same tracking as the club popups and is handed the weapon to
        // show.
        popup.popup.GetComponent<WeaponInfoController>().SetWeapon(weap);
    }


    public void OpenPopupDebugCourseSelect()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.debugcourse, Instantiate(debugCoursePopup, menuCanvas.transform));
        popups.Add(popup);
    }

    public void OpenPopupNews()
    {
        // Open popups are asked to close first; the new popup is added afterwards, so that request
        // does not reach it.
        ClosePopups();
        NGPopup popup = new NGPopup(NGPopup.Popups.news, Instantiate(newsPopup, menuCanvas.transform));
        popups.Add(popup);
    }

    public void OpenPopupMasterIntro()
    {
        ClosePopups();
        NGPopup popup = new NGPopup(NGPopup.Popups.masterIntro, Instantiate(masterIntroPopup, menuCanvas.transform));
        popups.Add(popup);
    }

    public void ClosePopups()
    {
        foreach(NGPopup popup in popups)
        {
            // List entries stay in place; this only asks each popup's PopupController to close.
            popup.popup.GetComponent<PopupController>().CloseCurrentScreen();
        }
    }

    public void OpenProfilePopup()
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.profile, Instantiate(profilePopup, menuCanvas.transform));
        popups.Add(popup);
    }

    public void OpenClubUpgradePopup(InventoryItem<GolfClub> club)
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubUpgrade, Instantiate(clubUpgradePopup, menuCanvas.transform));
        popups.Add(popup);
        popup.popup.GetComponent<ClubUpgradePopupController>().SetClub(club);
    }

    public void OpenWeaponUpgradePopup(InventoryItem<Weapon> weapon)
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubUpgrade, Instantiate(weaponUpgradePopup, menuCanvas.transform));
        popups.Add(popup);
        popup.popup.GetComponent<WeaponUpgradePopup>().SetWeapon(weapon);
    }

    public void OpenPopupPurchaseFailed(int price, bool isGold)
    {
        int dif;
        if (isGold)
        {
            // The shortfall is the absolute gap, with the cached balance truncated to int: a price
            // of 500 against 320.7 gold gives 180.
            dif = Mathf.Abs(price - (int)curGold);
        }

        else
        {
            dif = Mathf.Abs(price - (int)curGems);
        }

        NGPopup popup = new NGPopup(NGPopup.Popups.unablePurchase, Instantiate(unablePurchasePopup, menuCanvas.transform));
        popups.Add(popup);

        popup.popup.GetComponent<UnablePurchaseController>().SetPriceDif(dif, isGold);
    }

    public void OpenPopupBuyGold()
    {
        // Both currency entry points share InitCurrencyPurchase and then pick the currency on its
        // controller.
        InitCurrencyPurchase().GetComponent<CurrencyPurchaseController>().SetGold();
    }

    public void OpenPopupBuyGems()
    {
        InitCurrencyPurchase().GetComponent<CurrencyPurchaseController>().SetGems();
    }

    /// <summary>
    /// Common init code for currency purchase popup, returns the GameObject of the popup
    /// </summary>
    private GameObject InitCurrencyPurchase()
    {
        // Creates and tracks the popup and returns its object for the caller to configure.
        NGPopup popup = new NGPopup(NGPopup.Popups.currencyPurchase, Instantiate(currencyPurchasePopup, menuCanvas.transform));
        popups.Add(popup);
        return popup.popup;
    }

    public void OpenPopupCompare(bool locked, bool readyForUnlock)
    {
        // sort which club to call

        switch (selectClub.CatalogData.ClubType)
        {
            // driver
            case ClubType.Driver:
                CompareDriver(locked, readyForUnlock);
                break;
            // wood
            case ClubType.Wood:
                CompareWood(locked, readyForUnlock);
                break;
            // iron
            case ClubType.Iron:
                CompareIron(locked, readyForUnlock);
                break;
            // ninja iron
            case ClubType.NinjaIron:
                CompareNinjaIron(locked, readyForUnlock);
                break;
            // wedge
            case ClubType.Wedge:
                CompareWedge(locked, readyForUnlock);
                break;
            // putter
            case ClubType.Putter:
                ComparePutter(locked, readyForUnlock);
                break;
        }
    }

    private void CompareDriver(bool locked, bool readyForUnlock)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.clubCompare, Instantiate(clubComparePopup, menuCanvas.transform));
        // Each compare helper follows the same order: track the popup, give it the equipped club,
        // then the selected club with its lock state, then CompareStats.
        popups.Add(popup);

        ClubCompareController popupControl = popup.popup.GetComponent<ClubCompareController>();

        popupControl.SetCurrClub(currDriver);
        popupControl.SetSelectClub(selectClub, locked, readyForUnlock);

        popupControl.CompareStats();
    }

    private void CompareWood(bool locked, bool readyForUnlock)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.clubCompare, Instantiate(clubComparePopup, menuCanvas.transform));
        popups.Add(popup);

        ClubCompareController popupControl = popup.popup.GetComponent<ClubCompareController>();

        popupControl.SetCurrClub(currWood);
        popupControl.SetSelectClub(selectClub, locked, readyForUnlock);

        popupControl.CompareStats();
    }

    private void CompareIron(bool locked, bool readyForUnlock)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.clubCompare, Instantiate(clubComparePopup, menuCanvas.transform));
        popups.Add(popup);

        ClubCompareController popupControl = popup.popup.GetComponent<ClubCompareController>();

        popupControl.SetCurrClub(currIron);
        popupControl.SetSelectClub(selectClub, locked, readyForUnlock);

        popupControl.CompareStats();
    }

    private void CompareNinjaIron(bool locked, bool readyForUnlock)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.clubCompare, Instantiate(clubComparePopup, menuCanvas.transform));
        popups.Add(popup);

        ClubCompareController popupControl = popup.popup.GetComponent<ClubCompareController>();

        popupControl.SetCurrClub(currNinjaIron);
        popupControl.SetSelectClub(selectClub, locked, readyForUnlock);

        popupControl.CompareStats();
    }

    private void CompareWedge(bool locked, bool readyForUnlock)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.clubCompare, Instantiate(clubComparePopup, menuCanvas.transform));
        popups.Add(popup);

        ClubCompareController popupControl = popup.popup.GetComponent<ClubCompareController>();

        popupControl.SetCurrClub(currWedge);
        popupControl.SetSelectClub(selectClub, locked, readyForUnlock);

        popupControl.CompareStats();
    }

    private void ComparePutter(bool locked, bool readyForUnlock)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.clubCompare, Instantiate(clubComparePopup, menuCanvas.transform));
        popups.Add(popup);

        ClubCompareController popupControl = popup.popup.GetComponent<ClubCompareController>();

        popupControl.SetCurrClub(currPutter);
        popupControl.SetSelectClub(selectClub, locked, readyForUnlock);

        popupControl.CompareStats();
    }

    public void CompareWeapons(InventoryItem<Weapon> select)
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.clubCompare, Instantiate(weaponComparePopup, menuCanvas.transform));
        popups.Add(popup);
        WeaponCompareController popupControl = popup.popup.GetComponent<WeaponCompareController>();
        // Weapons are compared against DataStore's current weapon directly, since this class keeps
        // no weapon field.
        popupControl.SetCurrWeapon(DataStore.LocalPlayerData.Inventory.CurrentWeapon);

        popupControl.SetSelectWeapon(select);
        popupControl.CompareStats();
    }

    public void OpenLevelUpPopup(int prevLevel, int nextLevel)
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.levelUp, Instantiate(levelUpPopup, menuCanvas.transform));
        popups.Add(popup);

        // The popup receives both levels to show the step from one to the next.
        popup.popup.GetComponent<LevelUpPopupController>().SetLevelUp(prevLevel, nextLevel);
    }

    public void OpenStoreCompare(GolfClub selectedClub)
    {
        // sort which club to call
        switch (selectedClub.ClubType)
        {
            // driver
            case ClubType.Driver:
                StoreCompareDriver(selectedClub);
                break;
            // wood
            case ClubType.Wood:
                StoreCompareWood(selectedClub);
                break;
            // iron
            case ClubType.Iron:
                StoreCompareIron(selectedClub);
                break;
            // ninja iron
            case ClubType.NinjaIron:
                StoreCompareNinjaIron(selectedClub);
                break;
            // wedge
            case ClubType.Wedge:
                StoreCompareWedge(selectedClub);
                break;
            // putter
            case ClubType.Putter:
                StoreComparePutter(selectedClub);
                break;
        }
    }

    void StoreCompareDriver(GolfClub selectedClub)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.storeCompare, Instantiate(storeComparePopup, menuCanvas.transform));
        popups.Add(popup);

        StoreCompareController popupControl = popup.popup.GetComponent<StoreCompareController>();

        // The store compare gets the catalog data of both clubs, not inventory items.
        popupControl.SetCurrClub(currDriver.CatalogData);
        popupControl.SetSelectClub(selectedClub);

        popupControl.CompareStats();
    }

    void StoreCompareWood(GolfClub selectedClub)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.storeCompare, Instantiate(storeComparePopup, menuCanvas.transform));
        popups.Add(popup);

        StoreCompareController popupControl = popup.popup.GetComponent<StoreCompareController>();

        popupControl.SetCurrClub(currWood.CatalogData);
        popupControl.SetSelectClub(selectedClub);

        popupControl.CompareStats();
    }

    private void StoreCompareIron(GolfClub selectedClub)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.storeCompare, Instantiate(storeComparePopup, menuCanvas.transform));
        popups.Add(popup);

        StoreCompareController popupControl = popup.popup.GetComponent<StoreCompareController>();

        popupControl.SetCurrClub(currIron.CatalogData);
        popupControl.SetSelectClub(selectedClub);

        popupControl.CompareStats();
    }

    private void StoreCompareNinjaIron(GolfClub selectedClub)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.storeCompare, Instantiate(storeComparePopup, menuCanvas.transform));
        popups.Add(popup);

        StoreCompareController popupControl = popup.popup.GetComponent<StoreCompareController>();

        popupControl.SetCurrClub(currNinjaIron.CatalogData);
        popupControl.SetSelectClub(selectedClub);

        popupControl.CompareStats();
    }

    private void StoreCompareWedge(GolfClub selectedClub)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.storeCompare, Instantiate(storeComparePopup, menuCanvas.transform));
        popups.Add(popup);

        StoreCompareController popupControl = popup.popup.GetComponent<StoreCompareController>();

        popupControl.SetCurrClub(currWedge.CatalogData);
        popupControl.SetSelectClub(selectedClub);

        popupControl.CompareStats();
    }

    private void StoreComparePutter(GolfClub selectedClub)
    {
        // init popup
        NGPopup popup = new NGPopup(NGPopup.Popups.storeCompare, Instantiate(storeComparePopup, menuCanvas.transform));
        popups.Add(popup);

        StoreCompareController popupControl = popup.popup.GetComponent<StoreCompareController>();

        popupControl.SetCurrClub(currPutter.CatalogData);
        popupControl.SetSelectClub(selectedClub);

        popupControl.CompareStats();
    }

    public void OpenPopupFinishUnlock(TimeSpan timeLeft, int chestNum, bool unlocking = false)
    {
        NGPopup popup = new NGPopup(NGPopup.Popups.finishUnlock, Instantiate(finishUnlockPopup, menuCanvas.transform));
        // Setup runs before the popup is tracked.
        popup.popup.GetComponent<FinishUnlockPopupController>().Setup(timeLeft, chestNum, unlocking);
        popups.Add(popup);
    }

    private void CloseAll()
    {
        // Unlike ClosePopups, this also closes the current page and plays the bars out, clearing
        // the whole menu before a tour starts.
        foreach (NGPopup popup in popups)
        {
            popup.popup.GetComponent<PopupController>().CloseCurrentScreen();
        }

        currentScreenObject.GetComponent<PopupController>().CloseCurrentScreen();
        HideBars();
    }

    public void CloseChestScreen()
    {
        // Plays the bars back in before the home page is rebuilt; the matchmaking close below does
        // the same.
        foreach (Animator animator in topBottomBars.GetComponentsInChildren<Animator>())
        {
            animator.SetTrigger("TransIn");
        }

        GoToHomeScreen();
    }

    public void CloseMatchmakingScreen()
    {
        foreach (Animator animator in topBottomBars.GetComponentsInChildren<Animator>())
        {
            animator.SetTrigger("TransIn");
        }

        GoToHomeScreen();
    }
    #endregion

    private void ShrinkCurrent()
    {
        Animator bottomBarAnimator = bottomBar.GetComponent<Animator>();
        // Only gifts, gear, home, store and replay have a shrink trigger; other pages fire
        // nothing.
        switch (Screen)
        {
            case MenuScreen.gifts:
                bottomBarAnimator.SetTrigger("ShrinkGifts");
                break;
            case MenuScreen.gear:
                bottomBarAnimator.SetTrigger("ShrinkGear");
                break;
            case MenuScreen.home:
                bottomBarAnimator.SetTrigger("ShrinkHome");
                break;
            case MenuScreen.store:
                bottomBarAnimator.SetTrigger("ShrinkStore");
                break;
            case MenuScreen.replay:
                bottomBarAnimator.SetTrigger("ShrinkReplays");
                break;
            default:
                break;
        }
    }

    private void StartShrinkGrow(MenuScreen shrinkButton, MenuScreen growButton)
    {
        // start the logik
        shrink = null;
        grow = null;
        switch (shrinkButton)
        {
            case MenuScreen.home:
                shrink = homeButton;
                break;
            case MenuScreen.gifts:
                shrink = giftsButton;
                break;
            case MenuScreen.gear:
                shrink = gearButton;
                break;
            case MenuScreen.replay:
                shrink = leaderboardButton;
                break;
            case MenuScreen.store:
                shrink = storeButton;
                break;
        }

        // grow current
        switch (growButton)
        {
            case MenuScreen.home:
                grow = homeButton;
                break;
            case MenuScreen.gifts:
                grow = giftsButton;
                break;
            case MenuScreen.gear:
                grow = gearButton;
                break;
            case MenuScreen.replay:
                grow = leaderboardButton;
                break;
            case MenuScreen.store:
                grow = storeButton;
                break;
        }

        // The resize itself runs frame by frame from Update.
        shrinkGrow = true;
    }

    private void ShrinkGrow()
    {
        bool shrinkDone = false;
        bool growDone = false;

        // grow current
        if (grow)
        {
            float width = grow.GetComponent<RectTransform>().rect.width;
            float height = grow.GetComponent<RectTransform>().rect.height;
            // With growthSpeed 200 and a 0.02 second frame, the button widens by 4 units per frame
            // and is clamped at growSize.
            width += growthSpeed * Time.deltaTime;
            if (width >= growSize)
            {
                width = growSize;
                growDone = true;
            }
            // Width comes from rect.width and is written through sizeDelta, keeping the current
            // height.
            grow.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }
        else
        {
            growDone = true;
        }

        // shrink 
        if (shrink)
        {
            float width = shrink.GetComponent<RectTransform>().rect.width;
            float height = shrink.GetComponent<RectTransform>().rect.height;
            // Shrinking mirrors growing: width falls by the same rate and is clamped at
            // shrinkSize.
            width -= growthSpeed * Time.deltaTime;
            if (width <= shrinkSize)
            {
                width = shrinkSize;
                shrinkDone = true;
            }
            shrink.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }
        else
        {
            shrinkDone = true;
        }

        // The flag clears only once both sides are done, so one button reaching its size early
        // does not stop the other.
        if (growDone && shrinkDone)
        {
            shrinkGrow = false;
        }
    }

    #region GetSet
    public GolfClub GetCurrentDriver()
    {
        // Each getter returns the catalog data of the cached equipped club, which must already be
        // set.
        return currDriver.CatalogData;
    }

    public GolfClub GetCurrentWood()
    {
        return currWood.CatalogData;
    }

    public GolfClub GetCurrentIron()
    {
        return currIron.CatalogData;
    }

    public GolfClub GetCurrentNinjaIron()
    {
        return currNinjaIron.CatalogData;
    }

    public GolfClub GetCurrentWedge()
    {
        return currWedge.CatalogData;
    }

    public GolfClub GetCurrentPutter()
    {
        return currPutter.CatalogData;
    }

    public void SetCurrentDriver(InventoryItem<GolfClub> club)
    {
        // Each setter updates the cache and DataStore together so both report the same equipped
        // club.
        currDriver = club;
        DataStore.LocalPlayerData.Inventory.CurrentDriver = currDriver;
    }

    public void SetCurrentWood(InventoryItem<GolfClub> club)
    {
        currWood = club;
        DataStore.LocalPlayerData.Inventory.CurrentWood = currWood;
    }

    public void SetCurrentIron(InventoryItem<GolfClub> club)
    {
        currIron = club;
        DataStore.LocalPlayerData.Inventory.CurrentIron = currIron;
    }

    public void SetCurrentNinjaIron(InventoryItem<GolfClub> club)
    {
        currNinjaIron = club;
        DataStore.LocalPlayerData.Inventory.CurrentNinjaIron = currNinjaIron;
    }

    public void SetCurrentWedge(InventoryItem<GolfClub> club)
    {
        currWedge = club;
        DataStore.LocalPlayerData.Inventory.CurrentWedge = currWedge;
    }

    public void SetCurrentPutter(InventoryItem<GolfClub> club)
    {
        currPutter = club;
        DataStore.LocalPlayerData.Inventory.CurrentPutter = currPutter;
    }

    public void SetSelectClub(InventoryItem<GolfClub> club)
    {
        // Stores the club for the next OpenPopupCompare.
        selectClub = club;
    }

    public void SetCurrentClub(InventoryItem<GolfClub> club)
    {
        // sort which club to call
        switch (club.CatalogData.ClubType)
        {
            // driver
            case ClubType.Driver:
                SetCurrentDriver(club);
                break;
            // iron
            case ClubType.Iron:
                SetCurrentIron(club);
                break;
            // wedge
            case ClubType.Wedge:
                SetCurrentWedge(club);
                break;
            // putter
            case ClubType.Putter:
                SetCurrentPutter(club);
                break;
            // ninja iron
            case ClubType.NinjaIron:
                SetCurrentNinjaIron(club);
                break;
            // wood
            case ClubType.Wood:
                SetCurrentWood(club);
                break;
        }

        //tell the gear screen to refresh icons in case this is the first time the gear screen has opened since getting a new club
        if (Screen == MenuScreen.gear)
        {
            // Requires the gear page to carry a GearScreenController.
            currentScreenObject.GetComponent<GearScreenController>().SetClubs();
        }

        //the clubselect popup doesn't have the same restrictions as the store, so update it directly
        ClubSelectController selectController = FindObjectOfType<ClubSelectController>();
        // An open ClubSelectController, if any, is refreshed whether or not the gear page is
        // showing.
        if (selectController)
        {
            selectController.RefreshSelected();
        }
    }
    #endregion

    #region BuyStuff

    public bool MakePurchaseWithGold(GolfClub club, int gold)
    {
        // Checks the cached balance, not DataStore; on a shortfall the failure popup opens and
        // nothing is bought.
        if (curGold < gold)
        {
            OpenPopupPurchaseFailed(gold, true);
            return false;
        }

        else
        {
            // spend gold 
            FindObjectOfType<PlayFabManager>().PurchaseGolfClub(club, CurrencyType.Gold);
            // The balance is lowered locally right after the purchase request, without waiting for
            // its result: 1000 gold and a 250 price leave 750.
            DataStore.LocalPlayerData.Gold = DataStore.LocalPlayerData.Gold - gold;
            UpdateGold();

            // Store compare popups are asked to close but stay in the list.
            foreach(NGPopup popup in popups)
            {
                if(popup.Contains(NGPopup.Popups.storeCompare))
                {
                    popup.popup.GetComponent<PopupController>().CloseCurrentScreen();
                }
            }

            return true;
        }
    }

    public bool MakePurchaseWithGems(GolfClub club, int gems)
    {
        // Same flow as the gold purchase, against the gem balance.
        if (curGems < gems)
        {
            OpenPopupPurchaseFailed(gems, false);
            return false;
        }

        else
        {
            // spend gems 
            FindObjectOfType<PlayFabManager>().PurchaseGolfClub(club, CurrencyType.Gems);
            DataStore.LocalPlayerData.Gems = DataStore.LocalPlayerData.Gems - gems;
            UpdateGems();

            foreach (NGPopup popup in popups)
            {
                if (popup.Contains(NGPopup.Popups.storeCompare))
                {
                    popup.popup.GetComponent<PopupController>().CloseCurrentScreen();
                }
            }

            return true;
        }
    }
    #endregion

    public void UpdateCurrency()
    {
        // Public entry point that refreshes both cached balances and their labels from DataStore.
        UpdateGold();
        UpdateGems();
    }

    private void UpdateGold()
    {
        curGold = DataStore.LocalPlayerData.Gold;
        // The float balance is shown with its default string form, so 1500 displays as "1500".
        goldText.GetComponent<Text>().text = curGold + "";
    }

    private void UpdateGems()
    {
        curGems = DataStore.LocalPlayerData.Gems;
        gemText.GetComponent<Text>().text = curGems + "";
    }

    public GameObject GetEnemyPos()
    {
        return enemyPosition;
    }

    #region Tour Buy Buttons

    public void PayForTour(Resort resort)
    {
        // The menu is cleared and a loading popup shown before the server call; with a null resort
        // only these two steps run.
        CloseAll();
        OpenPopupLoading();

        if (resort != null)
        {
            //attempt to start the game through cloudscript
            CloudScriptFunctions.StartGame(resort.ID, SuccessPayTour, FailedPayTour);
        }
    }

    public void StartDailyChallenge()
    {
        // Only a loading popup is opened here; the current page and bars stay until
        // GoToMatchmaking runs.
        OpenPopupLoading();
        CloudScriptFunctions.StartDailyChallenge(delegate (CloudScriptFunctions.StartDailyChallengeResult result)
        {
            // The resort and hole come from the daily challenge stored in DataStore, not from the
            // result; only wind speed and direction come from the result.
            Resort resort = DataStore.ResortData.Resorts.Find(r => r.ID == DataStore.LocalPlayerData.DailyChallenge.ResortID);
            Hole hole = resort.Holes.Find(h => h.ID == DataStore.LocalPlayerData.DailyChallenge.HoleID);
            // Marked as a daily challenge attempt; SuccessPayTour clears the flag for normal
            // tours.
            MainController.IsDailyChallengeAttempt = true;
            mainController.SetCourseInfo(resort.ID, hole.ID, hole.Name, hole.Par, result.windSpeed, result.windDir);
            HoleScenePath = hole.Path;
            // Entry price 0, and the empty tour string maps to WhiteBelt.
            GoToMatchmaking(0, "");
        }, 
        delegate
        {
            Debug.LogError("Failed to start daily challenge");
            // A failed start reuses the tour failure cleanup.
            FailedPayTour();
        });
    }

    private void SuccessPayTour(CloudScriptFunctions.StartGameResult startGameResult)
    {
        MainController.IsDailyChallengeAttempt = false;
        // Resort and hole are looked up by the IDs the server returned.
        Resort resort = DataStore.ResortData.Resorts.Find(r => r.ID == startGameResult.resortID);
        Hole hole = resort.Holes.Find(h => h.ID == startGameResult.holeID);
        if (mainController)
        {
            mainController.SetCourseInfo(resort.ID, hole.ID, hole.Name, hole.Par, startGameResult.windSpeed, startGameResult.windDir);
        }
        HoleScenePath = hole.Path;
        // Matchmaking receives tourFee and tourColor.
        GoToMatchmaking(tourFee, tourColor);
    }

    private void FailedPayTour()
    {
        // Removes every tracked popup, the loading popup included, then plays the bars back in and
        // rebuilds the home page.
        while (popups.Count > 0)
        {
            ClosePopup(popups[0].popup);
        }
        CloseMatchmakingScreen();
    }
    #endregion

    public void ButtonTapped(GameObject button)
    {
        // Plays the tap sound only when the button carries a ButtonSoundController.
        ButtonSoundController sfx = button.GetComponent<ButtonSoundController>();
        if (sfx)
        {
            sfx.PlayButtonTapped();
        }
    }

    #region Gear Screen Notification
    /// <summary>
    /// Used for upgraded notifications on button; 
    /// There are no notifications used, so this does nothing
    /// </summary>
    public void CheckNewGear()
    {
    }
    #endregion

    void CheckExp(int exp)
    {
        //the main controller is only available in the game screen
        //so update and animate the profile with the main controller if it is around, 
        //otherwise, assign the exp and update the visual state to the player's exp
        if (mainController)
        {
            // InitExp is read before SetExp runs, so the branch depends on the state before this
            // update. Without a MainController, experience is ignored.
            bool initExp = mainController.InitExp;
            mainController.SetExp(exp);
            if (!initExp)
            {
                // Without a starting value, the profile is set straight to the new experience.
                profileImage.SetExp(exp, true);
            }
            else
            {
                // Otherwise it animates from the previous to the current value held by
                // MainController.
                profileImage.AnimateExpGain(mainController.PrevExp, mainController.CurrentExp);
            }
        }
    }

    void OnVirtualCurrenciesUpdated(object sender, EventArgs e)
    {
        // Raised by PlayFabManager; both cached balances and their labels are reloaded from
        // DataStore.
        UpdateGold();
        UpdateGems();
    }
}
