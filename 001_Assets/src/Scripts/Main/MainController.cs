using NGCore.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

// Carries the player from scene to scene. It lives in the first scene, which stays loaded:
// every other scene is loaded additively on top of it and unloaded when the player moves on.
public class MainController : MonoBehaviour
{
    //Scene names
    public const string BootSceneName = "Main";
    public const string MainMenuSceneName = "MainMenu";
    public const string GolfGameSceneName = "GolfGame";
    public const string MatchmakingSceneName = "Matchmaking";
    public const string ChestScreenSceneName = "ChestScreen";
    public const string FirstTimeSetupSceneName = "FirstTimeSetup";
    public const string TutorialSceneName = "TutorialHole";

    public enum ChestType { NORMAL, STAR, ENEMY, DAILY_CHALLENGE }

    public struct CourseInformation
    {
        public int resortID;
        public int holeID;
        public int par;
        public string name;
    }

    public struct RewardInformation
    {
        public int strokes;
        public int enemiesKilled;
        public float time;
    }

    private static MainController instance;

    //Game being played
    public static CourseInformation CourseInfo { get; private set; }
    public static RewardInformation RewardInfo { get; private set; }
    public static bool IsDailyChallengeAttempt { get; set; }
    public static float WindDirection { get; private set; }
    public static float WindStrength { get; private set; }
    public static string SelectedTourName { get; set; }
    public static int MatchmakingPrice { get; private set; }

    public string GameVersion = "1.0";

    //Chest screen
    public ChestType Chest { get; private set; }
    public int chestToOpen;

    //Experience shown by the main menu header
    public bool InitExp { get; private set; }
    public int PrevExp { get; private set; }
    public int CurrentExp { get; private set; }

    //Optional popup shown before a hole starts
    [SerializeField] private LeaderboardIntroPopup leaderboardIntroPopup;

    //Hole scene loaded on top of the golf game; none for the tutorial, which holds its own hole
    private string holeScene;

    private void Awake()
    {
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
        CommandLineArgs.Read(System.Environment.GetCommandLineArgs());
    }

    public void SetCourseInfo(int resortID, int holeID, string name, int par, int windSpeed, int windDir)
    {
        CourseInfo = new CourseInformation { resortID = resortID, holeID = holeID, name = name, par = par };
        WindStrength = windSpeed;
        WindDirection = windDir;
    }

    public void SetRewardInfo(int strokes, int enemiesKilled, float time)
    {
        RewardInfo = new RewardInformation { strokes = strokes, enemiesKilled = enemiesKilled, time = time };
    }

    public void SetExp(int exp)
    {
        PrevExp = InitExp ? CurrentExp : exp;
        CurrentExp = exp;
        InitExp = true;
    }

    #region Scene transitions
    public void FirstTimeLoad()
    {
        LoadSubScene(FirstTimeSetupSceneName);
    }

    //The tutorial hole is laid out as the first resort's first hole, played with no wind
    public void ReloadTutorial()
    {
        IsDailyChallengeAttempt = false;
        Resort resort = DataStore.ResortData.Resorts[0];
        Hole hole = resort.Holes[0];
        SetCourseInfo(resort.ID, hole.ID, hole.Name, hole.Par, 0, 0);
        holeScene = null;
        LoadSubScene(TutorialSceneName);
    }

    //Back to the main menu, out of any match: from the end of a game, the reward screen or a chest
    public void TransitionToMainMenu()
    {
        Disconnect();
        LoadSubScene(MainMenuSceneName);
    }

    public void TransitionToMatchmaking(int price)
    {
        MatchmakingPrice = price;
        LoadSubScene(MatchmakingSceneName);
    }

    public void StartGame(int winnings, string tourColor)
    {
        StartGame();
    }

    //Starts the golf game on the hole chosen in the menu (or forced by the DebugLoader); the hole loads
    //with the golf game, so that the golfers start on it
    public void StartGame()
    {
        holeScene = string.IsNullOrEmpty(DebugLoader.FORCED_SCENE_LOAD_NAME) ? MainMenuController.HoleScenePath : DebugLoader.FORCED_SCENE_LOAD_NAME;
        LoadSubScene(GolfGameSceneName);
        TransitionToGolfLevel(0);
    }

    //Adds the hole on top of the golf game, once (the golf game asks again when it is up; the level number is from the old test holes)
    public void TransitionToGolfLevel(int level)
    {
        if (!string.IsNullOrEmpty(holeScene))
        {
            SceneManager.LoadScene(holeScene, LoadSceneMode.Additive);
            holeScene = null;
        }
    }

    public void TransitionToGolf()
    {
        EventManager.SendRequestEnterGameMode(GamePlayerManager.LocalPlayer, NinjaGameMode.Golf);
    }

    public void TransitionToRunning()
    {
        EventManager.SendRequestEnterGameMode(GamePlayerManager.LocalPlayer, NinjaGameMode.Running);
    }

    public void TransitionToChestScreen(ChestType chest)
    {
        Chest = chest;
        LoadSubScene(ChestScreenSceneName);
    }

    public void TransitionToChestScreen(int chestSlot)
    {
        Chest = ChestType.NORMAL;
        chestToOpen = chestSlot;
        LoadSubScene(ChestScreenSceneName);
    }

    //Leaves a single or multiplayer game for the main menu
    public void EndGame()
    {
        GamePlayerManager players = FindObjectOfType<GamePlayerManager>();
        if (players)
        {
            Destroy(players.gameObject);
        }
        TransitionToMainMenu();
    }

    //Leaves multiplayer matchmaking; back to the main menu unless it is already showing
    public void EndMultiplayer()
    {
        Disconnect();
        if (!FindObjectOfType<MainMenuController>())
        {
            TransitionToMainMenu();
        }
    }

    //Unloads every scene but the first one
    public void UnloadSubScene()
    {
        for (int i = SceneManager.sceneCount - 1; i >= 0; i--)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (scene.name != BootSceneName)
            {
                SceneManager.UnloadSceneAsync(scene.name);
            }
        }
    }

    private void LoadSubScene(string sceneName)
    {
        UnloadSubScene();
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
    }

    private void Disconnect()
    {
        ClientConnection connection = FindObjectOfType<ClientConnection>();
        if (connection)
        {
            connection.Disconnect();
            Destroy(connection.gameObject);
        }
    }
    #endregion

    #region Popups over the game
    public void ShowGolfIntro()
    {
        LoadingUI loadingUI = FindObjectOfType<LoadingUI>();
        if (loadingUI)
        {
            loadingUI.ShowGolfIntro();
        }
    }

    public void ShowDailyChallengeInfo()
    {
        LoadingUI loadingUI = FindObjectOfType<LoadingUI>();
        if (loadingUI)
        {
            loadingUI.ShowDailyChallengeInfoPopup();
        }
    }

    public void OpenPopupLeaderboardIntro()
    {
        if (leaderboardIntroPopup)
        {
            Instantiate(leaderboardIntroPopup);
        }
    }
    #endregion
}
