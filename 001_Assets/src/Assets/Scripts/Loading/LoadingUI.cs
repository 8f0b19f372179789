/*
 * Drives the loading screen. It listens to EventManager login events only while the object is
 * enabled, subscribing in OnEnable and unsubscribing in OnDisable. When a player profile arrives,
 * the name field shows the stored display name, or a generated guest name is assigned. Once all
 * data has arrived, the splash and logos are hidden and control passes either to the first-time
 * flow or to an additive main-menu load. Public methods toggle the intro and info popups.
 */
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : MonoBehaviour
{
    [SerializeField] private Text loadingStatus;
    [SerializeField] private InputField nameInput;
    [SerializeField] private GameObject uiCamera;
    [SerializeField] private Text gameVersion;
    [SerializeField] private Image splashScreen;
    [SerializeField] private GameObject companyLogos;
    [SerializeField] private GameObject golfIntroPopup;
    [SerializeField] private GameObject runIntroPopup;
    [SerializeField] private GameObject dailyChallengeInfoPopup;
    [SerializeField] private GameObject connectionErrorPopup;

    // Use this for initialization
    private void Start()
    {
        // disable until we get our text back
        nameInput.gameObject.SetActive(false);

        loadingStatus.text = "Logging in...";
        // The version text is set once at start and is not refreshed later.
        gameVersion.text = "Game Version: " + FindObjectOfType<MainController>().GameVersion;
    }

    private void OnEnable()
    {
        EventManager.OnGetPlayerProfileData += OnGetPlayerProfileData;
        EventManager.OnSaveUserName += OnSaveUserName;
        EventManager.OnConnectionFailure += OnConnectionFailure; 
        EventManager.OnHasAllData += OnHasAllData;
    }

    private void OnDisable()
    {
        EventManager.OnGetPlayerProfileData -= OnGetPlayerProfileData;
        EventManager.OnSaveUserName -= OnSaveUserName;
        EventManager.OnConnectionFailure -= OnConnectionFailure;
        EventManager.OnHasAllData -= OnHasAllData;
    }

    /// <summary>
    /// The two intro popups are mutually exclusive; showing one always hides the other.
    /// </summary>
    public void ShowGolfIntro()
    {
        golfIntroPopup.SetActive(true);
        runIntroPopup.SetActive(false);
    }

    public void ShowRunIntro()
    {
        golfIntroPopup.SetActive(false);
        runIntroPopup.SetActive(true);
    }

    public void ShowDailyChallengeInfoPopup()
    {
        dailyChallengeInfoPopup.SetActive(true);
    }

    public void HideDailyChallengeInfoPopup()
    {
        dailyChallengeInfoPopup.SetActive(false);
    }

    private void OnHasAllData()
    {
        // New players go to the first-time flow through MainController, with no scene loaded here.
        // Returning players get the main menu loaded on top of this scene.
        if (PlayFabManager.IsNewPlayer)
        {
            TransistionToFtue();
        }
        else
        {
            TransitionToMainMenu();
        }
    }

    private void OnConnectionFailure()
    {
        loadingStatus.gameObject.SetActive(false);
        // The status text is hidden so only the error popup shows; no retry happens here.
        connectionErrorPopup.SetActive(true);
    }

    private void OnGetPlayerProfileData(PlayerProfileModel playerProfileModel)
    {
        loadingStatus.gameObject.SetActive(false);

        // A null profile and an empty display name both fall through to the guest-name branch.
        if (playerProfileModel != null && !string.IsNullOrEmpty(playerProfileModel.DisplayName))
        {
            nameInput.text = playerProfileModel.DisplayName;
            nameInput.gameObject.SetActive(true);
            // The stored name is read back from the field, so it matches what is displayed.
            PlayFabManager.DisplayName = nameInput.text;
        }
        else
        {
            // give a default name
            PlayFabManager.DisplayName = $"GuestNinja{Random.Range(10000, 99999)}";
            // Random.Range with int arguments excludes its maximum, so the suffix runs from 10000
            // to 99998 and always has five digits, e.g. GuestNinja48213. The name field stays
            // hidden in this branch.
            FindObjectOfType<PlayFabManager>().UpdateUserName(PlayFabManager.DisplayName);
        }
    }

    private void OnSaveUserName(string userName)
    {
        // Keeps the field and the stored display name in step with the name reported as saved.
        nameInput.text = userName;
        PlayFabManager.DisplayName = userName;
    }

    private void TransitionToMainMenu()
    {
        splashScreen.enabled = false;
        companyLogos.SetActive(false);
        NextScene();
    }

    private void NextScene()
    {
        nameInput.gameObject.SetActive(false);
        // The load below is additive, so this scene and its remaining objects stay loaded beneath
        // the main menu; only the loading camera is removed first.
        Destroy(uiCamera);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scenes/MainMenu", UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    public void OnNameEntered()
    {
        // Sends whatever the field holds, an empty string included, since nothing is checked here.
        FindObjectOfType<PlayFabManager>().UpdateUserName(nameInput.text);
    }

    private void TransistionToFtue()
    {
        splashScreen.enabled = false;
        companyLogos.SetActive(false);
        Destroy(uiCamera);

        // Unlike NextScene, this path leaves the name field as it was and loads no scene itself.
        FindObjectOfType<MainController>().FirstTimeLoad();
    }
}
