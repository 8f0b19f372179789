/*
 * Runs one player's golf hole: it aims, draws a trajectory guide, picks clubs by lie and distance,
 * hits or putts the ball, and hands over to a running mode between shots. Update polls the ball
 * through the GolfState phases. DriveBall starts a shot, BallLanded and EndShot finish it, and
 * SwitchToGolf or a putt that stops on the green leads back to SetupNextShot. The guide and the
 * club chooser both simulate flights with the ball's stepper, so launch profiles from
 * SetupCurrentClubParams or CalculateMaxShotDistances must be set first. Camera, HUD, guide and
 * clock work runs only for the local player, while ball physics and state changes run on every
 * instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NGCore.Data;
using UnityEngine;
using UN = UnityEngine;
using UnityEngine.SceneManagement;
using PlayFab.ClientModels;
using UnityEngine.Playables;
using System;
using UnityEngine.UI;
using TMPro;


public partial class GolfController : MonoBehaviour
{
    /// <summary>
    /// Shot phases that Update polls. PREPPING_SHOT and PREPPING_PUT wait for input, and DriveBall
    /// moves them to HIT or PUTTING. A steep fall turns HIT into FIRST_CUT for the camera cut, and
    /// landing returns to PREPPING_SHOT. RUNNING is set by SwitchToRunning. The values are
    /// explicit, so reordering the members keeps their numbers.
    /// </summary>
    public enum GolfState
    {
        PREPPING_SHOT = 0,
        HIT = 1,
        FIRST_CUT = 2, 
        PREPPING_PUT = 3,
        PUTTING = 4,
        RUNNING = 5,
    }

    /// <summary>
    /// Pairs an equipped club with how far its full-power shot carries, in world units from the
    /// golfer's stand point to the first bounce. CalculateMaxShotDistances fills five of these.
    /// </summary>
    public struct ClubMaxDistance
    {
        public InventoryItem<NGCore.Data.GolfClub> club;
        public float distance;
    }

    /// <summary>
    /// Upper bound in seconds that ForceDropDeadTimer applies to secondsRemaining.
    /// </summary>
    public const float DropDeadTimerSeconds = 30f;

    private MainController mainController;
    private GameController gameController;
    private MainMenuController mainMenuController;

    [HeaderAttribute("References")]
    public GameObject ballRef;
    public GameObject cameraRef;
    public GameObject ninjaRef;
    public GameObject runNinjaRef;
    public GameObject canvasRef;
    public GolfInput golfInput;

    /// <summary>
    /// BallBehaviour cached from ballRef in Awake. Nearly every method reads or drives the ball
    /// through it, so ballRef must carry that component.
    /// </summary>
    [HideInInspector]
    private BallBehaviour ball;

    private GolfCameraBehaviour golfCamera;

    /// <summary>
    /// Public so other components can read the phase. Update and the shot methods in this class are
    /// the ones that change it.
    /// </summary>
    public GolfState state;
    private GolfNinjaBehavior golfNinja;
    private RunningBehavior runNinja;

    // power on shot, from offline power meters
    private float ballPower;
    /// <summary>
    /// Hook or slice value passed to the ball on each hit. StartShot sets it from the swing input,
    /// and the debug key resets it to 0.
    /// </summary>
    private float ballAccuracy = 0;
    private string currentSubLevel;

    public ClubStats currentClubStats;
    [HeaderAttribute("Tragectory Guide")]
    public GameObject guidePos;
    /// <summary>
    /// Vertical ball speed below which a HIT becomes FIRST_CUT and the camera jumps ahead. With the
    /// default of -20, the cut happens once the ball falls faster than 20 units per second.
    /// </summary>
    public float firstCutVelThresh = -20;
    public float cutOffset = 10;
    private List<GameObject> guideDots;
    private float clubPower;

    public GameObject guideMesh;
    /// <summary>
    /// Guide strip mesh. SetupDriveGuide and SetupPutGuide replace it with the guide object's
    /// MeshFilter mesh before drawing.
    /// </summary>
    private Mesh mesh = new Mesh();
    /// <summary>
    /// Sampled points of the predicted path, one per strip segment. DrawGuide makes two vertices
    /// per point and UpdateBallGuide makes two UVs per point, so both depend on this list not
    /// changing between draws.
    /// </summary>
    private List<Vector3> guidePositions = new List<Vector3>();
    private Vector3 facingDirection;
    private Vector3 guideVelocity;
    private Vector3 guideGravity;
    /// <summary>
    /// Copy of the target position saved by SetHiddenPoint.
    /// </summary>
    private Vector3 hiddenAimPoint;

    // Launch velocities (forward, loft) of the equipped clubs, as the shot gets them (set with the max distances)
    private Vector3 driverProto;
    private Vector3 woodProto;
    private Vector3 ironProto;
    private Vector3 wedgeProto;
    private Vector3 ninjaIronProto;

    public GameObject target3d;
    /// <summary>
    /// Time step handed to the ball's flight stepper by every guide and distance simulation. A
    /// smaller step gives finer points, but the 1000 and 500 step caps then cover less of the
    /// flight.
    /// </summary>
    public float guideStep = 0.128f;

    [HeaderAttribute("Wind Meter")]
    public GameObject windArrow;

    public Text windSpeedText;

    /// <summary>
    /// Wind heading in degrees as given to SetWind. UpdateWindMeter adds the camera yaw to it for
    /// the arrow.
    /// </summary>
    private float windDirection;
    private float windSpeed;

    GameObject terrainDisplayPrefab;
    GameObject terrainDisplay;
    GameObject yardageDisplay;
    private bool gameWinnings;

    [HeaderAttribute("Effects")]
    public GolfParticleController golfParticleController;
    public float golfFxTriggerVelocity = 0f;
    private GolfTerrain.TerrainType lastTerrainType;

    [HeaderAttribute("Touch Aiming Controls")]
    public GameObject mainCameraLocked;
    /// <summary>
    /// Raised while aerial view is on. Update clears it once aerial view is off again.
    /// </summary>
    public bool aerialViewSet = false;
    public GameObject ClubSelect { get; set; }
    public InventoryItem<NGCore.Data.GolfClub> CurrentClub { get; private set; }
    private bool MoveCamera;
    /// <summary>
    /// Dirty flag. When set, the next Update rebuilds the guide through ResetGuide before scrolling
    /// it.
    /// </summary>
    public bool guideChanged;
    private float shotDistance;
    public float targettingOffset;
    public bool ShotTaken { get; private set; } = false;
    public GameObject cameraLookPosition;
    private bool showScore = true;
    public bool SpinControlOpen { get; set; } = false;
    /// <summary>
    /// Fraction of the current club's full carry the shot should use. UpdateTarget sets it and
    /// DriveBall passes it to the ball. The default of 1 means full power.
    /// </summary>
    private float powerPercent = 1;
    public bool MoveTarget { get; private set; } = false;

    [HeaderAttribute("HUDs")]
    public GameObject runningHUD;
    public GameObject golfHUD;
    public GameObject victoryOverlay;
    public GameObject persistentHUD;
    public GameObject shotHUD;

    public float ballSpin = 0;

    [HeaderAttribute("Powerup Properties")]
    public GameObject powerUpTextPrefab;
    public bool PerfectFocus { get; private set; }
    /// <summary>
    /// Aim range multiplier: 2 after Double Power, 0 when inactive. UpdateTarget lets the aim reach
    /// past the club's carry by this factor, and UseGolfPowerup clears it on the next drive.
    /// </summary>
    private float ExtraPower;

    GolfParticleController effectsController;

    GameObject arrowToBall;
    private bool showArrowToBall = false;

    /// <summary>
    /// secondsRemaining is copied into startingTimeLimit in Start and capped by ForceDropDeadTimer.
    /// The on-screen clock shows secondsElapsed instead.
    /// </summary>
    [HeaderAttribute("Game Timer")]
    public float secondsRemaining;
    public GameObject GameTimerObject { get; set; }
    Text timeRemaining;
    float startingTimeLimit;

    GameStatsController statsController;
    public int Strokes { get; set; }

    public bool debug;

    GamePlayer gamePlayer;
    bool isLocalPlayer;
    [SerializeField]
    Transform ninjaModel;

    public bool FlybyAnimation { get; set; } = true;
    /// <summary>
    /// Set while the flyby runs, so the first frame after it restores the HUD, guide and timer
    /// exactly once.
    /// </summary>
    bool finishFlyby;

    private HoleController _holeController;

    public TutorialController tutorialController;
    /// <summary>
    /// True whenever a tutorial controller is assigned.
    /// </summary>
    public bool isTutorial { get { return tutorialController != null; } }

    public GameObject debugMenu;

    public GameObject clubSocket { get; private set; }
    public GameObject weaponSocket { get; private set; }

    /// <summary>
    /// Selects this player's start point, status bar slot and finish report.
    /// </summary>
    public int PlayerNumber { get; set; } = 1;

    /// <summary>
    /// World units per yard. Range, DistanceToHole and GetYardage divide by it, so it must not be
    /// 0.
    /// </summary>
    public float yardDivider;
    /// <summary>
    /// Set once the ball is found in the hole, so Update stops the camera follow and the shot-state
    /// checks.
    /// </summary>
    private bool ballInHole;
    public Vector3 holeLocation;
    /// <summary>
    /// Where the current shot started; SetupNextShot refreshes it. EndShot puts an out-of-bounds
    /// ball back here.
    /// </summary>
    private Vector3 lastBallLocation;
    private Vector3 golferOffset;
    private Vector3 cameraOffset;

    [HeaderAttribute("Text Prefabs")]
    public ShotResultsController shotResultsPrefab;
    public ShotResultsController holeResultsPrefab;
    public GameObject yardageDisplayPrefab;
    public GameObject flagPointer;

    /// <summary>
    /// Seconds of play since the flyby ended. UpdateGameTimer counts it and GameOver reports it.
    /// </summary>
    private float secondsElapsed;

    [HeaderAttribute("Reward Sequence")]
    [SerializeField]
    private RewardCanvasController rewardCanvasPrefab;
    [SerializeField]
    private GameObject cameraPrefab;
    [SerializeField]
    private GameStatsController gameStatsController;

    /// <summary>
    /// Set by EndShot after an out-of-bounds reset. While set, SetupNextShot and ClubAllowed judge
    /// the lie by lastTerrainType instead of the ball's current terrain. DriveBall clears it.
    /// </summary>
    private bool useLastTerrain;
    /// <summary>
    /// Running V offset for the guide texture. UpdateBallGuide lowers it by 2 per second so the
    /// stripes appear to travel along the path.
    /// </summary>
    private float guideVanimOffset;

    /// <summary>
    /// playerClubs is keyed by ClubType and filled by SetupClubs, SetDebugGolfClubs or
    /// GenerateOfflineClubs. Each of these clears it first, because Dictionary.Add throws on a
    /// duplicate key.
    /// </summary>
    [HeaderAttribute("Current Clubs")]
    private Dictionary<ClubType, InventoryItem<NGCore.Data.GolfClub>> playerClubs = new Dictionary<ClubType, InventoryItem<NGCore.Data.GolfClub>>();

    public float projectionSize = 100f;
    /// <summary>
    /// Order is fixed by CalculateMaxShotDistances: Driver, Wood, Iron, Wedge, NinjaIron.
    /// SetClubForDistance keeps the last match in this order, so the order decides ties.
    /// </summary>
    private ClubMaxDistance[] clubMaxDistances = new ClubMaxDistance[5];

    /// <summary>
    /// Yards from the aim point at the end of the guide to the hole.
    /// </summary>
    public float Range
    {
        get { return Vector3.Distance(guidePos.transform.position, holeLocation) / yardDivider; }
        private set { Range = value; }
    }

    public GolfTerrain.TerrainType Terrain { get; private set; }

    public bool IsTimerStarted { get; set; }

    /// <summary>
    /// Yards from the ball to the hole. DistanceFromHole gives the same distance in world units.
    /// </summary>
    public float DistanceToHole
    {
        get { return Vector3.Distance(ball.transform.position, holeLocation) / yardDivider; }
    }

    void OnEnable()
    {
        // Every instance listens to the shared game mode event. OnEnterGameMode ignores events
        // meant for other players.
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }

    void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    // Sets references to used objects
    void Awake()
    {
        // Caches components from the serialized references for Start and Update. ballRef, ninjaRef
        // and runNinjaRef must carry the matching behaviours.
        mainController = FindObjectOfType<MainController>();
        gameController = FindObjectOfType<GameController>();
        ball = ballRef.GetComponent<BallBehaviour>();
        golfNinja = ninjaRef.GetComponent<GolfNinjaBehavior>();
        runNinja = runNinjaRef.GetComponent<RunningBehavior>();
    }

    public void UpdateSockets()
    {
        // Finds the club and weapon attachment points by name under ninjaModel. If a child is
        // missing, the earlier value is kept.
        Transform trans = GeneralFunctions.SearchHierarchy(ninjaModel, "ClubSocket");

        if (trans)
        {
            clubSocket = trans.gameObject;
        }

        trans = GeneralFunctions.SearchHierarchy(ninjaModel, "WeaponSocket");

        if (trans)
        {
            weaponSocket = trans.gameObject;
        }
    }

    public void UpdateSpawnLocation()
    {
        // When a HoleController exists, moves the player object to the hole's start point for
        // PlayerNumber. Otherwise the position is left as it is.
        gamePlayer = this.GetGamePlayer();

        if (FindObjectOfType<HoleController>())
        {
            gamePlayer.transform.position = FindObjectOfType<HoleController>().GetStartingLocation(PlayerNumber);
        }
    }

    IEnumerator UpdateGameStatusBar()
    {
        // Polls once per frame until the status bar exists and reports IsReady, then registers
        // players. In multiplayer every GamePlayer in the scene is set up with its own number,
        // name and skin. In single player, slot 0 gets the local display name and the equipped
        // skin, or the "NinjaMale" skin when none is equipped.
        GameStatusBarController gameStatus = FindObjectOfType<GameStatusBarController>();
        while (gameStatus == null)
        {
            yield return null;
            gameStatus = FindObjectOfType<GameStatusBarController>();
        }

        while (!gameStatus.IsReady)
        {
            yield return null;
        }

        if (CommandLineArgs.IsMultiplayer)
        {
            foreach (var p in FindObjectsOfType<GamePlayer>())
            {
                gameStatus.SetupPlayer(p.GetPlayerNumber(), p.DisplayName, p.CurrentSkinName);
            }
        }
        else
        {
            if (DataStore.LocalPlayerData.Inventory.CurrentSkin != null)
            {
                gameStatus.SetupPlayer(0, PlayFabManager.DisplayName, DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData.ItemId);
            }
            else
            {
                gameStatus.SetupPlayer(0, PlayFabManager.DisplayName, "NinjaMale");
            }
        }
    }

    // Use this for initialization
    void Start ()
    {
        // The order here matters. startingTimeLimit copies the inspector time before anything
        // changes it, and the camera is bound only for the local player. playerClubs must be
        // filled before CalculateMaxShotDistances runs. With a MainController, the inventory clubs
        // are used and the first SetupNextShot waits in WaitForTerrain. Without one, offline clubs
        // are built and the guide is flagged for redraw.
        mainMenuController = FindObjectOfType<MainMenuController>();

        gamePlayer = this.GetGamePlayer();
        isLocalPlayer = this.IsLocalPlayer();

        startingTimeLimit = secondsRemaining;
    
        _holeController = FindObjectOfType<HoleController>();

        if (isLocalPlayer)
        {
            cameraRef = Camera.main.gameObject;
            golfCamera = cameraRef.GetComponent<GolfCameraBehaviour>();

            if (MainController.IsDailyChallengeAttempt)
            {
                mainController.ShowDailyChallengeInfo();
            }

            // Force the player to view the leaderboard intro popup before starting the game
            if (!isTutorial)
            {
                mainController.OpenPopupLeaderboardIntro();
            }
        }

        // Setup the game status bar.
        StartCoroutine(UpdateGameStatusBar());

        statsController = gamePlayer.GameStats;
        statsController.IsLocalPlayerStats = isLocalPlayer;

        runNinjaRef.SetActive(false);

        UpdateSpawnLocation();

        state = GolfState.PREPPING_SHOT;
        // Offsets between ball, golfer and camera at spawn. cameraOffset needs golfCamera, which
        // only the local player has.
        golferOffset = ballRef.transform.position - ninjaRef.transform.position;

        if (isLocalPlayer)
        {
            cameraOffset = ballRef.transform.position - golfCamera.transform.position;
        }

        lastBallLocation = ball.transform.position;
        lastTerrainType = GolfTerrain.TerrainType.TEE;

        //Get effects controller
        effectsController = GetComponent<GolfParticleController>();

        //Setup clubs from the inventory, or offline clubs when there is no main controller
        if (mainController)
        {
            SetupClubs();
            StartCoroutine(WaitForTerrain());
        }
        if (!mainController)
        {
            GenerateOfflineClubs();
            guideChanged = true;
        }

        // SetWind stores the wind force on the ball before the full-power distance simulations
        // below run.
        SetWind(MainController.WindDirection, MainController.WindStrength);

        //Calculate Max distance for each club
        CalculateMaxShotDistances();

        //Activate game timer
        if(GameTimerObject)
        {
            // The first Text under the timer object becomes the clock label. UpdateGameTimer only
            // runs once this is set.
            timeRemaining = GameTimerObject.GetComponentsInChildren<Text>()[0];
        }
        ResetGuide();
        PerfectFocus = false;

        yardageDisplayPrefab = Resources.Load<GameObject>("UI/Prefabs/YardageDisplayPro");
        terrainDisplayPrefab = Resources.Load<GameObject>("UI/Prefabs/TerrainDisplayPro");
    }

    private void OnEnterGameMode(GamePlayer player)
    {
        // Events for other players are ignored. The sockets are looked up when either one is still
        // missing. Running shows the weapon, hides the club and enters running. Golf only swaps
        // the visible socket; SwitchToGolf is not called from here.
        if (gamePlayer != player)
        {
            return;
        }

        if (clubSocket == null || weaponSocket == null)
        {
            UpdateSockets();
        }

        switch (player.GameMode)
        {
            case NinjaGameMode.Running:
                {
                    clubSocket.SetActive(false);
                    weaponSocket.SetActive(true);

                    SwitchToRunning();
                }
                break;

            case NinjaGameMode.Golf:
                {
                    if (clubSocket)
                    {
                        clubSocket.SetActive(true);
                    }

                    if (weaponSocket)
                    {
                        weaponSocket.SetActive(false);
                    }
                }
                break;
        }
    }

    IEnumerator WaitForTerrain()
    {
        // Waits frame by frame until the ball reports a terrain, because SetupNextShot reads the
        // terrain to face the golfer and choose a club.
        while (ball.GetCurrentTerrain() == null)
        {
            yield return new WaitForEndOfFrame();
        }

        SetupNextShot();
    }

    public void SwitchToRunning()
    {
        // Swaps the golf ninja for the running ninja at the ball, facing the way the golfer faced.
        // The local player also loses the terrain and yardage labels and gets the running HUD and
        // music. An arrow is placed on the ball, and Update keeps it there until SwitchToGolf
        // destroys it.
        runNinjaRef.SetActive(true);

        runNinja.SetCameraFacing(golfNinja.parent.transform.forward);
        runNinja.StartRunning(ball.transform.position);
        ninjaRef.SetActive(false);

        state = GolfState.RUNNING;

        if (isLocalPlayer)
        {
            Destroy(terrainDisplay);
            Destroy(yardageDisplay);

            golfCamera.SetRunningMode(true);

            runningHUD.SetActive(true);
            golfHUD.SetActive(false);
            victoryOverlay.SetActive(false);

            if (FindObjectOfType<GolfSoundController>())
            {
                FindObjectOfType<GolfSoundController>().PlayRunnerStart();
            }

            if (FindObjectOfType<HoleSoundController>())
            {
                FindObjectOfType<HoleSoundController>().PlayRunnerMusic();
            }

            arrowToBall = Instantiate(Resources.Load<GameObject>("GolfGameObjects/ArrowToBall"));
            arrowToBall.transform.position = ball.transform.position;
            showArrowToBall = true;
        }

        if (tutorialController)
        {
            tutorialController.SwitchToRunning();
        }
    }

    public void SwitchToRunnningDebug()
    {
        // Marks the runner as debug, then goes through the same mode request that a normal shot
        // end uses.
        runNinja.isDebug = true;
        EventManager.SendRequestEnterGameMode(gamePlayer, NinjaGameMode.Running);
    }

    /*
     * Switches back to golf mode and sets up the next shot from the ball's position.
     */
    public void SwitchToGolf()
    {
        // Restores the golf ninja and HUDs, then SetupNextShot places the golfer at the ball and
        // picks the state and club. The runner is moved to the ball afterwards, so a later running
        // switch starts there. In the tutorial, the HUD only returns when the tutorial allows it.
        MPLog.LogFrameEvent("Now in SwitchToGolf");

        runNinjaRef.SetActive(false);
        ninjaRef.SetActive(true);

        ShotTaken = false;

        if (isLocalPlayer)
        {
            golfCamera.SetRunningMode(false);

            if ((tutorialController != null && tutorialController.ShowHUDs) || !isTutorial)
            {
                golfHUD.SetActive(true);
            }

            if ((tutorialController != null && tutorialController.ShowHUDs) || !isTutorial)
            {
                golfHUD.GetComponent<GolfHUD>().ShowHUD();
            }

            runningHUD.SetActive(false);
            victoryOverlay.SetActive(false);
        }

        SetupNextShot();

        runNinja.transform.position = ball.transform.position;

        if (isLocalPlayer)
        {
            if (FindObjectOfType<HoleSoundController>())
            {
                FindObjectOfType<HoleSoundController>().StopRunnerMusic();
            }

            Destroy(arrowToBall);
            showArrowToBall = false;
        }
    }

    public void LoadSubLevel(int x)
    {
        // With a MainController, hole changes go through it. Otherwise the test hole scene is
        // loaded additively; for example, x = 2 loads "Scenes/GolfHoles/TestHole2".
        if (mainController)
        {
            mainController.TransitionToGolfLevel(x);
            return;
        }

        currentSubLevel = "Scenes/GolfHoles/TestHole" + x;
        SceneManager.LoadScene(currentSubLevel, LoadSceneMode.Additive);
    }


    // Update is called once per frame
    void Update()
    {
		// Update ball's forward guide depending on club, ball position, wind, etc..
		// Moved to top of update to draw before scene fades in
        if (guideChanged)
        {
            // Update runs in this order: guide rebuild and scroll, the flyby early return, the
            // hole check, ball physics and the shot state machine, local-only input, camera, flag
            // pointer and target, then the timer, the ball arrow and the moving platform.
            ResetGuide();
            guideChanged = false;
        }
        UpdateBallGuide();

        // Lets the click scene wait to fade in until the ball drive is done
        // Also turns off the HUD, target, and guide for a fly by animtion of the hole
        if (FlybyAnimation)
        {
            if (isLocalPlayer)
            {
                // Runs on every frame of the flyby. finishFlyby remembers that the HUD has to be
                // brought back afterwards.
                golfHUD.SetActive(false);
                StopGuide();
                timeRemaining.gameObject.SetActive(false);
            }

            finishFlyby = true;

            return;
        }
        else
        {
            // The hole's time runs once the fly by is done
            IsTimerStarted = true;

            // Once the fly by is done, enable the golf hud and target
            if (finishFlyby)
            {
                // Runs on the first frame after the flyby. finishFlyby is cleared below, so this
                // happens only once.
                if (isLocalPlayer)
                {
                    golfHUD.SetActive(true);
                    ResetGuide();
                    timeRemaining.gameObject.SetActive(true);

                    if (PlayFabManager.IsNewPlayer)
                    {
                        mainController.ShowGolfIntro();
                    }
                }
                finishFlyby = false;
            }
        }

        //Check if ball is in hole
        if (_holeController.IsBallInHole(ball.transform.position))
        {
            // Once the ball is in the hole, it is stopped and GameOver is queued through
            // SafeInvoke with 2 as its delay. The check repeats every frame until IsGameOver is
            // set, but GameOver returns at once if the game is already over.
            ball.InHole();
            ball.StopBall();
            if (showScore == true)
            {
                showScore = false;
            }
            if (!gamePlayer.IsGameOver)
            {
                SafeInvoke.Invoke(this, GameOver, 2);
                ballInHole = true;
            }
            if (effectsController)
                effectsController.PlayImpactHole(ball.transform.position);
        }

        //Updates positioning first, then collision with ninjas
        ball.enemyListRef = runNinja.runningController.enemies;
        ball.UpdateGolfPhysics();

        if (!gamePlayer.IsGameOver && !ballInHole)
        { 
            if(isLocalPlayer)
                golfCamera.SetBallPosition(ball.transform.position);

            // In HIT, the FIRST_CUT check comes first. A ball that drops below firstCutVelThresh
            // and lands in the same frame still gets the camera cut before BallLanded. BallLanded
            // sets PREPPING_SHOT, which keeps these branches from firing again.
            if (state == GolfState.HIT)
            {
                
                if (ball.GetVelocity().y < firstCutVelThresh)
                {
                    state = GolfState.FIRST_CUT;
                    CameraCutToBallBounce();
                }

                if (!ball.InFlight())
                {
                    BallLanded();
                }
            }
            else if (state == GolfState.FIRST_CUT)
            {
                if (!ball.InFlight())
                {
                    BallLanded();
                }

            }else if(state == GolfState.PUTTING)
            {
                // A putt ends when the ball stops rolling. On the green the next putt is set up at
                // once; off the green, EndShot chooses between an out-of-bounds reset and running.
                if (!ball.InPut())
                {
                    ball.waitForEndShot = false;
                    if (ball.currentTerrain.terrainType == GolfTerrain.TerrainType.GREEN)
                    { 
                        SetupNextShot();
                    }
                    else
                    {
                        EndShot();
                    }
                }
            }
        }
        else
        {
            if (isLocalPlayer)
            {
                // After the hole ends, the golfer turns toward the camera around the vertical axis
                // only. The x and z rotation from before LookAt are put back.
                Vector3 rot = ninjaRef.transform.eulerAngles;
                ninjaRef.transform.LookAt(Camera.main.transform);
                rot.y = ninjaRef.transform.eulerAngles.y;
                ninjaRef.transform.eulerAngles = rot;

            }
        }

        if (gameController)
        {
            SetDistanceToHole();
        }

        if (isLocalPlayer)
        {
            //Exits aerial view
            if (Input.GetKeyUp(KeyCode.Space))
            {
                golfCamera.ToggleAerialView(false);
                if (golfCamera.aerialView == true && aerialViewSet == false)
                {
                    aerialViewSet = true;
                }
            }

            //Switch to running mode (currently debug key, R)
            if (Input.GetKeyUp(KeyCode.R))
            {
                SwitchToRunnningDebug();
            }

            //Switch to golf mode (currently debug key, G)
            if (Input.GetKeyUp(KeyCode.G))
            {
                EventManager.SendRequestEnterGameMode(gamePlayer, NinjaGameMode.Golf);
            }

            //Fire ball
            if (Input.GetKeyUp(KeyCode.H))
            {
                // Debug hit at full power with no hook or slice. HitBall follows 0.01 later, so
                // the swing animation starts first.
                ballAccuracy = 0;
                ballPower = 1;
                golfNinja.SwingClub();
                SafeInvoke.Invoke(this, HitBall, 0.01f);
            }
        }

        if (isLocalPlayer && golfCamera.aerialView == true && aerialViewSet == false)
            aerialViewSet = true;

        UpdateWindMeter();
        bool aerial = Camera.main.GetComponent<GolfCameraBehaviour>().aerialView;

        if (isLocalPlayer)
        {
            if (aerial == false && aerialViewSet == true)
                aerialViewSet = false;
            //Setup Aiming Target
            SetTarget(guidePos.transform.position);

            // The flag marker is the hole's screen point lifted 50 pixels, with z cleared for the
            // UI. It hides on the green and when the hole is behind the camera, which is when the
            // dot product of the camera's forward and the direction to the hole is negative.
            Vector3 locationForFlagPointer = UN.Camera.main.WorldToScreenPoint(holeLocation);
            locationForFlagPointer.z = 0;
            locationForFlagPointer.y += 50;
            flagPointer.transform.position = locationForFlagPointer;

            // The club buttons show only in aerial view, and only before the shot is taken.
            if (aerial && !ShotTaken)
            {
                ClubSelect.SetActive(true);
            }
            else
            {
                ClubSelect.SetActive(false);
            }

            if (GetCurrentTerrain() == GolfTerrain.TerrainType.GREEN || Vector3.Dot(Camera.main.transform.forward, holeLocation - Camera.main.transform.position) < 0)
            {
                flagPointer.SetActive(false);
            }
            else
            {
                flagPointer.SetActive(true);
            }
        }

        //Auto offset for non-free cam
        if (isLocalPlayer && !ball.waitForEndShot)
        {
            GolfCameraBehaviour camCtrl = Camera.main.GetComponent<GolfCameraBehaviour>();

            // Unless a shot result is pending, the camera is held at the locked position. While
            // aiming this happens only when the view is not aerial and there is no camera input;
            // while putting it always happens.
            if (state == GolfState.PREPPING_SHOT && !camCtrl.aerialView && camCtrl.currentInput == GolfCameraBehaviour.InputMode.NONE)
            {
                camCtrl.PuttingCamera(mainCameraLocked);
            }
            if(state == GolfState.PREPPING_PUT || state == GolfState.PUTTING)
            {
                camCtrl.PuttingCamera(mainCameraLocked);
            }
        }

        //Game Timer
        if (timeRemaining)
        {
            // timeRemaining is set only when a timer object exists, so games without one skip the
            // clock.
            UpdateGameTimer();
        }

        if (showArrowToBall)
        {
            arrowToBall.transform.position = ball.transform.position;
        }

        if (gamePlayer.IsGameOver)
        {
            debugMenu.SetActive(false);
        }

        //Aligns guide with ninja
        if (guidePos && isLocalPlayer)
        {
            // The guide object's yaw is 90 degrees less than the ninja model's, the same offset
            // DrawDriveGuide applies.
            Vector3 guideRot = ninjaModel.transform.eulerAngles;
            guideRot.y -= 90;
            guidePos.transform.eulerAngles = guideRot;
        }

        // Runs last, so a moving platform shifts the golfer after everything else this frame.
        CheckMovingPlatform();
    }

    public void SetupCurrentClubParams()
    {
        // Writes the current club's launch and spin values into the ball's club profile. Each club
        // level above 1 adds 0.02, so Level 3 gives 0.04. Velocity is base plus increment times
        // (level bonus + club power); with base 100, increment 50 and power 0.5, forward velocity
        // is 100 + 50 × 0.54 = 127. A club without instance custom data gets no level bonus. Any
        // type not matched below, the putter included, takes the wedge values.
        float xtraLevelMod = 0;
        float clubPowerMod = currentClubStats.power;
        if (CurrentClub.InstanceData?.CustomData != null)
        {
            xtraLevelMod = (Convert.ToInt32(CurrentClub.InstanceData.CustomData["Level"])-1) * 0.02f;
        }

        if (CurrentClub.CatalogData.ClubType == ClubType.Driver)
        {
            ball.currentClubProto.forwardVel = EquipmentDefs.driverProto.x + EquipmentDefs.driverProtoInc.x * (xtraLevelMod + clubPowerMod);
            ball.currentClubProto.loftVel = EquipmentDefs.driverProto.y + EquipmentDefs.driverProtoInc.y * (xtraLevelMod + clubPowerMod);
        }
        else if (CurrentClub.CatalogData.ClubType == ClubType.Iron)
        {
            ball.currentClubProto.forwardVel = EquipmentDefs.ironProto.x + EquipmentDefs.ironProtoInc.x * (xtraLevelMod + clubPowerMod);
            ball.currentClubProto.loftVel = EquipmentDefs.ironProto.y + EquipmentDefs.ironProtoInc.y * (xtraLevelMod + clubPowerMod);
        }
        else if (CurrentClub.CatalogData.ClubType == ClubType.NinjaIron)
        {
            ball.currentClubProto.forwardVel = EquipmentDefs.ninjaIronProto.x + EquipmentDefs.ninjaIronProtoInc.x * (xtraLevelMod + clubPowerMod);
            ball.currentClubProto.loftVel = EquipmentDefs.ninjaIronProto.y + EquipmentDefs.ninjaIronProtoInc.y * (xtraLevelMod + clubPowerMod);
        }
        else if (CurrentClub.CatalogData.ClubType == ClubType.Wood)
        {
            ball.currentClubProto.forwardVel = EquipmentDefs.woodProto.x + EquipmentDefs.woodProtoInc.x * (xtraLevelMod + clubPowerMod);
            ball.currentClubProto.loftVel = EquipmentDefs.woodProto.y + EquipmentDefs.woodProtoInc.y * (xtraLevelMod + clubPowerMod);
        }
        else
        {
            ball.currentClubProto.forwardVel = EquipmentDefs.wedgeProto.x + EquipmentDefs.wedgeProtoInc.x * (xtraLevelMod + clubPowerMod);
            ball.currentClubProto.loftVel = EquipmentDefs.wedgeProto.y + EquipmentDefs.wedgeProtoInc.y * (xtraLevelMod + clubPowerMod);
        }

        // The accuracy modifier rises as the accuracy stat and level bonus fall. Backspin and
        // topspin grow with their stats and the level bonus. Extra damping comes from
        // GetDampModifier.
        ball.currentClubProto.accuracyModifier = (EquipmentDefs.accuracyMin + (1f - (currentClubStats.accuracy + (xtraLevelMod * EquipmentDefs.accuracyInc) )) * EquipmentDefs.accuracyMax);
        ball.currentClubProto.backSpinModifier = (EquipmentDefs.backSpinMin + (currentClubStats.backSpin + ( xtraLevelMod * EquipmentDefs.backSpinInc)) * EquipmentDefs.backSpinMax);
        ball.currentClubProto.topSpinModifier = EquipmentDefs.topSpinMin + (currentClubStats.topSpin + (xtraLevelMod * EquipmentDefs.topSpinInc)) * EquipmentDefs.topSpinMax;
        ball.currentClubProto.extraDamp = GetDampModifier();
    }

    // The club's launch velocities with its power and level added, as SetupCurrentClubParams gives them
    private Vector3 ClubLaunchProto(InventoryItem<NGCore.Data.GolfClub> club, Vector3 proto, Vector3 protoInc)
    {
        // Same formula as SetupCurrentClubParams, but applied to any club without touching the
        // ball, so CalculateMaxShotDistances can rate every club. It uses stats set 3, the same
        // set SetCurrentClub stores as currentClubStats.
        float xtraLevelMod = 0;
        float clubPowerMod = EquipmentDefs.GetClubStats(club.CatalogData, 3).power;
        if (club.InstanceData.CustomData != null)
        {
            xtraLevelMod = (Convert.ToInt32(club.InstanceData.CustomData["Level"])-1) * 0.02f;
        }

        return proto + protoInc * (xtraLevelMod + clubPowerMod);
    }

    public float GetDampModifier()
    {
        // Only special property 2 in stats set 2 adds damping, at half its value: spValue 0.4
        // gives 0.2. Every other case returns 0.
        float dampMod = 0;

        ClubStats moreDampintStats = EquipmentDefs.GetClubStats(CurrentClub.CatalogData, 2);
        if (moreDampintStats.specialProperty == 2) {
            dampMod += moreDampintStats.spValue * .5f;
        }

        return dampMod; 
    }


    public void ExitGolf()
    {
        // Clears the new-player flag so the golf intro is not shown again, then asks the main
        // controller to unload the hole scene.
        PlayFabManager.IsNewPlayer = false;
        mainController.UnloadSubScene();
    }

    public void GameOver()
    {
        // This guard makes GameOver run once per player. For the local player it hides the HUDs,
        // clears cached leaderboard data, finishes the stats and starts the reward timeline. For
        // every player it then marks the game over, notifies GamePlayerManager and reports
        // strokes, kills, time and score.
        if (gamePlayer.IsGameOver)
        {
            return;
        }

        if (isLocalPlayer)
        {
            PlayFabManager.IsNewPlayer = false;

            golfCamera.NewShot();

            runningHUD.SetActive(false);
            golfHUD.SetActive(false);
            persistentHUD.SetActive(false);

            var leaderboardData = FindObjectOfType<LeaderboardData>();
            if (leaderboardData != null)
            {
                leaderboardData.ClearCache();
            }

            // Reward Sequence
            {
                // The reward canvas and a camera are spawned under the ninja model. The model's
                // timeline tracks are then bound by stream name: the camera, the ninja's Animator,
                // and four UI sequences, each as both an active track and an animator track.
                // Tracks with other names stay unbound, and nothing plays when the model has no
                // PlayableDirector.
                gameStatsController.FinishGame(secondsElapsed);

                var rewardCanvas = Instantiate<RewardCanvasController>(rewardCanvasPrefab, ninjaModel);
                var rewardCanvasController = rewardCanvas.GetComponent<RewardCanvasController>();

                GameObject localCamera = Instantiate<GameObject>(cameraPrefab, ninjaModel);

                PlayableDirector timeline = ninjaModel.GetComponent<PlayableDirector>();
                if (timeline != null)
                {
                    foreach (var binding in timeline.playableAsset.outputs)
                    {
                        if (binding.streamName == "Camera")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, localCamera);
                        }
                        else if (binding.streamName == "Ninja")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, ninjaModel.GetComponentInChildren<Animator>());
                        }
                        else if (binding.streamName == "UISequence1 Active")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, rewardCanvasController.Sequences[0]);
                        }
                        else if (binding.streamName == "UISequence2 Active")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, rewardCanvasController.Sequences[1]);
                        }
                        else if (binding.streamName == "UISequence3 Active")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, rewardCanvasController.Sequences[2]);
                        }
                        else if (binding.streamName == "UISequence4 Active")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, rewardCanvasController.Sequences[3]);
                        }
                        else if (binding.streamName == "UISequence1 Anim")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, rewardCanvasController.Sequences[0].GetComponent<Animator>());
                        }
                        else if (binding.streamName == "UISequence2 Anim")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, rewardCanvasController.Sequences[1].GetComponent<Animator>());
                        }
                        else if (binding.streamName == "UISequence3 Anim")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, rewardCanvasController.Sequences[2].GetComponent<Animator>());
                        }
                        else if (binding.streamName == "UISequence4 Anim")
                        {
                            timeline.SetGenericBinding(binding.sourceObject, rewardCanvasController.Sequences[3].GetComponent<Animator>());
                        }
                    }

                    timeline.Play();
                }
            }
        }

        gamePlayer.IsGameOver = true;
        GamePlayerManager.NotifyGameOver();

        if (mainController)
        {
            var gameFinish = mainController.GetComponent<GameFinishController>();
            if (gameFinish)
            {
                mainController.SetRewardInfo(gamePlayer.GameStats.Strokes, gamePlayer.GameStats.NinjasKilled, secondsElapsed);
                gameFinish.PlayerFinished(PlayerNumber, gamePlayer.GameStats.TotalScore);
            }
        }
    }

    public void ForceDropDeadTimer()
    {
        // Shortens the remaining time to DropDeadTimerSeconds if more is left: 75 becomes 30,
        // while 12 stays 12.
        if (secondsRemaining > DropDeadTimerSeconds)
        {
            secondsRemaining = DropDeadTimerSeconds;
        }
    }

    //Exits a play through that you have given up on.
    public void ExitGame()
    {
        // Reloads the player's read-only data. Inside the main game it then hides the overlay;
        // standalone it reloads the golf scene.
        PlayFabManager.ReloadUserReadOnlyData(null);

        if (mainController)
        {
            victoryOverlay.SetActive(false);
        }
        else
        {
            SceneManager.LoadScene("Scenes/" + MainController.GolfGameSceneName);
        }
    }

    //////////////////// BALL CONTROL FUNCTIONS ///////////////////////////

    //Ball hit button off test menu
    private void HitBall()
    {
        // Uses the power stored by StartShot or by the debug key.
        DriveBall(ballPower);
    }

    //Ball is about to hit.  Mini game is complete, get the power and hook/slice and start the swing!!!
    public void StartShot(float power, float hookSlice)
    {
        // Power is clamped to 0.25–1.1, so a reading of 1.3 hits at 1.1 and 0.1 hits at 0.25. The
        // swing starts now, and HitBall strikes the ball 0.02 later.
        ballAccuracy = hookSlice;
        ballPower = Mathf.Clamp(power, 0.25f, 1.1f);
        golfNinja.SwingClub();

        SafeInvoke.Invoke(this, HitBall, 0.02f);
    }

    public float GetCurrentClubPower()
    {
        return CurrentClub.CatalogData.Power / 100f;
    }

    /**
     * Drives ball with desired power.
     * */
    public void DriveBall(float power)
    {
        // ShotTaken hides club selection. Clearing useLastTerrain means the next lie is judged by
        // the ball's own terrain. For the local player, the guide is hidden and one-shot power-ups
        // are used up before the hit.
        ShotTaken = true;
        useLastTerrain = false;

        if (isLocalPlayer)
        {
            StopGuide();
            UseGolfPowerup();
        }

        PlaySwingEffect();

        // A full shot loads the club params, then hits with direction, power, accuracy,
        // powerPercent and spin. A putt passes only power, accuracy and direction. Outside the two
        // prepping states neither call is made, but the stroke count, sound, shake and tutorial
        // notice below still run.
        if (state == GolfState.PREPPING_SHOT)
        {
            SetupCurrentClubParams();

            MPLog.LogFrameEvent(string.Format("Hit ball: {0}, {1}, {2}, {3}, {4}", 
                power,
                ballAccuracy,
                golfNinja.parent.transform.forward,
                powerPercent,
                ballSpin));
            
            ball.HitBall(power, ballAccuracy, golfNinja.parent.transform.forward, powerPercent, ballSpin);
            state = GolfState.HIT;

            //Play Club Specific Impact Particle
            if (ninjaRef.GetComponent<GolfNinjaBehavior>().currentClubModel.GetComponent<ClubEffectController>())
            {
                // A club model with its own ClubEffectController replaces the per-type impact
                // effect.
                golfParticleController.PlayOverwriteEffect(ball.transform.position, ninjaRef.GetComponent<GolfNinjaBehavior>().currentClubModel.GetComponent<ClubEffectController>().clubImpactEffect);
            }
            else
            {
                Vector3 ballPos = ball.transform.position;
                switch (CurrentClub.CatalogData.ClubType)
                {
                    case ClubType.Driver:
                        golfParticleController.PlayImpactDriver(ballPos);
                        break;
                    case ClubType.Iron:
                        golfParticleController.PlayImpactIron(ballPos);
                        break;
                    case ClubType.NinjaIron:
                        golfParticleController.PlayImpactNinjaIron(ballPos);
                        break;
                    case ClubType.Wood:
                        golfParticleController.PlayImpactWood(ballPos);
                        break;
                    case ClubType.Wedge:
                        golfParticleController.PlayImpactWedge(ballPos);
                        break;
                    case ClubType.Putter:
                        golfParticleController.PlayImpactPutter(ballPos);
                        break;
                };
            }
        }
        else if (state == GolfState.PREPPING_PUT)
        {
            ball.PutBall(power, ballAccuracy, golfNinja.parent.transform.forward);
            state = GolfState.PUTTING;
        }

        if (isLocalPlayer || gamePlayer.IsBot)
        {
            // Strokes are counted for the local player and for bots, and the status bar shows the
            // new total.
            statsController.IncStrokes();

            var gameStatus = FindObjectOfType<GameStatusBarController>();
            if (gameStatus)
            {
                gameStatus.UpdatePlayerStrokes(this.PlayerNumber, statsController.Strokes);
            }
        }

        if (GetComponent<GolfSoundController>())
        {
            GetComponent<GolfSoundController>().PlayClubSound(golfNinja.currentClubModel, CurrentClub.CatalogData);
        }

        if (isLocalPlayer)
        {
            // Camera shake on ball impact
            StartCoroutine(Camera.main.GetComponent<GolfCameraBehaviour>().Shake(.15f, 1f));
        }

        if (isTutorial)
        {
            tutorialController.ShotTaken();
        }
    }

    /**
     * Cuts the camera to into the needed location
     */
    public void CameraCutToBallBounce()
    {
        // Jumps the camera to a point 72 units along world -x and 72 units up from the predicted
        // next bounce, then aims it at the target. Instances of other players skip this.
        if (!isLocalPlayer)
        {
            return;
        }

        Vector3 nextBounce = ball.PredictNextBounce();
        nextBounce += Vector3.right * -72;
        nextBounce.y += 72;
        golfCamera.transform.position = nextBounce;
        golfCamera.NotifyCameraCut();

        golfCamera.LookAtTarget();
    }

    public float DistanceFromHole(Vector3 p)
    {
        // Distance in world units, with no yard conversion.
        return (p - holeLocation).magnitude;
    }

    /**
     * Called when the ball has landed.
     * Shows terrain and yardage, then ends the shot after a delay.
     * */
    public void BallLanded()
    {
        // Switching to PREPPING_SHOT at once stops Update from calling BallLanded again while the
        // ball rests. The local player sees terrain and yardage labels, and the carry is added to
        // the stats; for example, 123.44 shows as "123.4 yards". EndShot follows 2 seconds later.
        state = GolfState.PREPPING_SHOT;

        if (isLocalPlayer)
        {
            terrainDisplay = Instantiate<GameObject>(terrainDisplayPrefab, canvasRef.transform);
            terrainDisplay.GetComponent<TextMeshProUGUI>().text = GetCurrentTerrain().ToString();
            yardageDisplay = Instantiate<GameObject>(yardageDisplayPrefab, terrainDisplay.transform);
            yardageDisplay.GetComponent<TextMeshProUGUI>().text = GetYardage().ToString("00.0") + " yards";

            statsController.IncBallDistance(GetYardage());
        }

        StartCoroutine(DelayFunction(2, EndShot));
    }


    public void OnPlayerDeath()
    {
        PlusOneStroke();
    }

    //Resets the ball and returns to golf mode if out of bounds, otherwise switches to running mode
    public void EndShot()
    {
        // Out of bounds means OB terrain or a fall below y = -3000. Such a ball goes back to
        // lastBallLocation and play stays in golf with useLastTerrain set. Any other lie requests
        // Running mode, which OnEnterGameMode carries out.
        ball.waitForEndShot = false;
        if (ball.currentTerrain.IsOB() || ball.transform.position.y < -3000)
        {
            ball.SetLocation(lastBallLocation);
            useLastTerrain = true;
            SwitchToGolf();
        }
        else
        {
            EventManager.SendRequestEnterGameMode(gamePlayer, NinjaGameMode.Running);
        }
    }

    /// <summary>
    /// Sets up next shot for ebery situtation, locks ninja to ground, sets orientation to face hole, and sets putt mode if it has landed on the green
    /// </summary>
    public void SetupNextShot()
    {
        // No setup happens after game over. The ray is cast down from 100 units above the ball,
        // keeping up to 5 hits, and the golfer is placed on the hit closest to the ball because
        // the hits are not sorted. With no hit, the golfer stands at the ball.
        if (this.gamePlayer.IsGameOver)
        {
            return;
        }

        Ray ray = new Ray(ball.transform.position + Vector3.up * 100, Vector3.down);
        RaycastHit[] hits = new RaycastHit[5];

        int hitCount = Physics.RaycastNonAlloc(ray, hits);
        if (hitCount > 0)
        {
            //Move ninja to closest terrain point
            float bestDistance = float.MaxValue;
            int index = 0;
            for (int i = 0; i < hitCount; i++)
            {
                float dis = Vector3.Distance(hits[i].point, ball.transform.position);
                if (dis < bestDistance)
                {
                    bestDistance = dis;
                    index = i;
                }
            }

            golfNinja.parent.transform.position = hits[index].point;
        }
        else
        {
            golfNinja.parent.transform.position = ball.transform.position;
        }

        lastBallLocation = ball.transform.position;

        //Set orientation to face hole//
        if (GetCurrentTerrain() == GolfTerrain.TerrainType.TEE)
        {
            // On the tee the golfer faces the hole's first shot direction instead of the hole.
            // Pitch and roll are then cleared, so only yaw remains.
            golfNinja.parent.transform.LookAt(_holeController.FirstShotDirection);
        }
        else
        {
            golfNinja.parent.transform.LookAt(holeLocation);
        }

        Vector3 rot = golfNinja.parent.transform.eulerAngles;
        rot.x = 0;
        rot.z = 0;
        golfNinja.parent.transform.eulerAngles = rot;
        //_________________________________//

        if(isLocalPlayer)
            golfCamera.NewShot();

        golfNinja.ResetSwing();

        guideChanged = true;
        ShotTaken = false;

        if (isLocalPlayer)
        {
            Destroy(terrainDisplay);
            Destroy(yardageDisplay);
        }

        ball.gameObject.SetActive(true);

        //Adjust Target Scale
        if (isLocalPlayer && FindObjectOfType<AerialCameraPositionController>())
        {
            // Target scale is the aerial percent plus 0.5, capped at 1, times 0.3: 0.3 gives 0.24
            // and 0.7 gives 0.3. SetTarget rescales it again each frame.
            float currentTargetScale = FindObjectOfType<AerialCameraPositionController>().CurrentPercent;
            currentTargetScale += 0.5f;
            if (currentTargetScale > 1f)
            {
                currentTargetScale = 1f;
            }
            target3d.transform.localScale = new Vector3(0.3f * currentTargetScale, 0.3f * currentTargetScale, 0.3f * currentTargetScale);
        }

        //Setup for green or regular shot
        if (GetCurrentTerrain() != GolfTerrain.TerrainType.WATER && GetCurrentTerrain() != GolfTerrain.TerrainType.OB && !useLastTerrain)
        {
            // lastTerrainType keeps the last playable lie; water, OB and reset shots never replace
            // it. After a reset the state comes from that lie, so a ball reset from the green is
            // putted again.
            lastTerrainType = GetCurrentTerrain();
        }

        if (useLastTerrain)
        {
            if (lastTerrainType == GolfTerrain.TerrainType.GREEN)
            {
                state = GolfState.PREPPING_PUT;
            }
            else
            {
                state = GolfState.PREPPING_SHOT;
            }
        }
        else if (ball.GetCurrentTerrain()?.terrainType == GolfTerrain.TerrainType.GREEN)
        {
            state = GolfState.PREPPING_PUT;
        }
        else
        {
            state = GolfState.PREPPING_SHOT;
        }

        //Error check for clubs
        if (clubMaxDistances[0].club == null)
            CalculateMaxShotDistances();

        // Set club closest, the distance away from flag
        if (!gamePlayer.IsBot)
        {
            // Bots keep their current club. Players get the club whose full carry is closest to
            // the flag, or the putter when putting, set without the swap sound.
            var clubForFlag = SetClubClosestToFlag();
            SetCurrentClub(clubForFlag.club, true);
        }

        ResetGuide();

        if (isLocalPlayer && state == GolfState.PREPPING_PUT)
        {
            // A putt that stops on the green reaches SetupNextShot without SwitchToGolf, so the
            // local player's golf camera and HUD are restored here.
            golfCamera.SetRunningMode(false);

            golfHUD.SetActive(true);
            golfHUD.GetComponent<GolfHUD>().ShowHUD();
            runningHUD.SetActive(false);
            victoryOverlay.SetActive(false);
        }
    }

    public void UpdateSwingWeight(float w)
    {
        // After clamping, input is told about max power only when w is effectively 1.
        w = Mathf.Clamp(w, 0f, 1f);
        // Allows user to hold past the starting point, use while at max power
        if (Mathf.Approximately(w, 1f))
        {
            golfInput.SetMaxPower(true);
        }
        else
        {
            golfInput.SetMaxPower(false);
        }

        // Note that "w" just allows for one change per call, needed to find the right sound effect (otherwise maxed out every time becuase additive)
        golfNinja.SetSwingWeight(w);
    }

    private void SetDistanceToHole()
    {
        if (isLocalPlayer)
        {
            // Reports the ball's distance to the hole in world units, not yards.
            gameController.SetPlayerDistanceToHole(DistanceFromHole(ball.transform.position));
        }
    }
    public void SetHoleLocation(Vector3 location)
    {
        holeLocation = location;
    }

    //_________________________________ Club Selection Functions ___//
    public void SetupClubs()
    {
        // Loads the six equipped clubs from the inventory and makes the driver current. The
        // distance list is built later by CalculateMaxShotDistances.
        playerClubs.Clear();

        playerClubs.Add(ClubType.Putter, DataStore.LocalPlayerData.Inventory.CurrentPutter);
        playerClubs.Add(ClubType.Driver, DataStore.LocalPlayerData.Inventory.CurrentDriver);
        playerClubs.Add(ClubType.Wood, DataStore.LocalPlayerData.Inventory.CurrentWood);
        playerClubs.Add(ClubType.Iron, DataStore.LocalPlayerData.Inventory.CurrentIron);
        playerClubs.Add(ClubType.NinjaIron, DataStore.LocalPlayerData.Inventory.CurrentNinjaIron);
        playerClubs.Add(ClubType.Wedge, DataStore.LocalPlayerData.Inventory.CurrentWedge);

        SetCurrentClub(playerClubs[ClubType.Driver]);
    }

    public void SetCurrentClub(InventoryItem<NGCore.Data.GolfClub> club, bool noSound = false)
    {
        // Stats set 3 becomes currentClubStats, which SetupCurrentClubParams reads. In
        // multiplayer, the local player sends the club's item id through the network player.
        // noSound silences the swap when the club is chosen automatically.
        CurrentClub = club;
        currentClubStats = EquipmentDefs.GetClubStats(CurrentClub.CatalogData, 3);

        if (CommandLineArgs.IsMultiplayer && isLocalPlayer)
        {
            NetworkPlayer.LocalNetworkPlayer.CallCmdSetClub(CurrentClub.CatalogData.ItemId);
        }

        if (isLocalPlayer && golfCamera.aerialView == true && aerialViewSet == false)
            aerialViewSet = true;

        golfNinja.SwapClubModel(club.CatalogData);
        if (isLocalPlayer && !noSound)
            PlaySwapSound();
    }

    public void SetObservedClub(NGCore.Data.GolfClub club)
    {
        // Wraps the catalog club with no instance data, so SetupCurrentClubParams adds no level
        // bonus, and flags the guide for redraw.
        SetCurrentClub(new InventoryItem<NGCore.Data.GolfClub>(club, null));
        guideChanged = true;
    }

    public void SetClubDriver()
    {
        // Each SetClub method selects the equipped club of one type and flags the guide, so the
        // next Update redraws it for the new club.
        SetCurrentClub(playerClubs[ClubType.Driver]);
        golfNinja.SwapClubModel(playerClubs[ClubType.Driver].CatalogData);
        guideChanged = true;
    }

    public void SetClubIron()
    {
        SetCurrentClub(playerClubs[ClubType.Iron]);
        golfNinja.SwapClubModel(playerClubs[ClubType.Iron].CatalogData);
        guideChanged = true;
    }

    public void SetClubWedge()
    {
        SetCurrentClub(playerClubs[ClubType.Wedge]);
        golfNinja.SwapClubModel(playerClubs[ClubType.Wedge].CatalogData);
        guideChanged = true;
    }

    public void SetClubPutter()
    {
        SetCurrentClub(playerClubs[ClubType.Putter]);
        golfNinja.SwapClubModel(playerClubs[ClubType.Putter].CatalogData);
        guideChanged = true;
    }

    public void SetClubNinjaIron()
    {
        SetCurrentClub(playerClubs[ClubType.NinjaIron]);
        golfNinja.SwapClubModel(playerClubs[ClubType.NinjaIron].CatalogData);
        guideChanged = true;
    }

    public void SetClubWood()
    {
        SetCurrentClub(playerClubs[ClubType.Wood]);
        golfNinja.SwapClubModel(playerClubs[ClubType.Wood].CatalogData);
        guideChanged = true;
    }

    void PlaySwapSound()
    {
        if (GetComponent<GolfSoundController>())
        {
            GetComponent<GolfSoundController>().PlayClubSwap();
        }
    }

    public void SetDebugGolfClubs(NGCore.Data.GolfClub d, NGCore.Data.GolfClub w, NGCore.Data.GolfClub i, NGCore.Data.GolfClub ni, NGCore.Data.GolfClub we, NGCore.Data.GolfClub p)
    {
        playerClubs.Clear();

        // Debug clubs get empty instances, so there is no level bonus. Distances are then
        // recomputed and the club nearest the flag is chosen, as SetupNextShot would do.
        playerClubs.Add(ClubType.Driver, new InventoryItem<NGCore.Data.GolfClub>(d, new ItemInstance()));
        playerClubs.Add(ClubType.Wood, new InventoryItem<NGCore.Data.GolfClub>(w, new ItemInstance()));
        playerClubs.Add(ClubType.Iron, new InventoryItem<NGCore.Data.GolfClub>(i, new ItemInstance()));
        playerClubs.Add(ClubType.NinjaIron, new InventoryItem<NGCore.Data.GolfClub>(ni, new ItemInstance()));
        playerClubs.Add(ClubType.Wedge, new InventoryItem<NGCore.Data.GolfClub>(we, new ItemInstance()));
        playerClubs.Add(ClubType.Putter, new InventoryItem<NGCore.Data.GolfClub>(p, new ItemInstance()));

        SetCurrentClub(playerClubs[ClubType.Driver]);
        CalculateMaxShotDistances();
        var clubForFlag = SetClubClosestToFlag();
        SetCurrentClub(clubForFlag.club, true);
    }

    //Setup clubs when opened from MainMenu (not from MP server)
    private void GenerateOfflineClubs()
    {
        playerClubs.Clear();

        // Six offline clubs that share the same constructor values apart from name and type. The
        // driver is made current.
        playerClubs.Add(ClubType.Driver, new InventoryItem<NGCore.Data.GolfClub>(new NGCore.Data.GolfClub("Offline Driver", ClubType.Driver, 1, 1, 1, 1, 1, 0, 0), new ItemInstance()));
        playerClubs.Add(ClubType.Wood, new InventoryItem<NGCore.Data.GolfClub>(new NGCore.Data.GolfClub("Offline Wood", ClubType.Wood, 1, 1, 1, 1, 1, 0, 0), new ItemInstance()));
        playerClubs.Add(ClubType.Iron, new InventoryItem<NGCore.Data.GolfClub>(new NGCore.Data.GolfClub("Offline Iron", ClubType.Iron, 1, 1, 1, 1, 1, 0, 0), new ItemInstance()));
        playerClubs.Add(ClubType.NinjaIron, new InventoryItem<NGCore.Data.GolfClub>(new NGCore.Data.GolfClub("Offline Ninja Iron", ClubType.NinjaIron, 1, 1, 1, 1, 1, 0, 0), new ItemInstance()));
        playerClubs.Add(ClubType.Wedge, new InventoryItem<NGCore.Data.GolfClub>(new NGCore.Data.GolfClub("Offline Wedge", ClubType.Wedge, 1, 1, 1, 1, 1, 0, 0), new ItemInstance()));
        playerClubs.Add(ClubType.Putter, new InventoryItem<NGCore.Data.GolfClub>(new NGCore.Data.GolfClub("Offline Putter", ClubType.Putter, 1, 1, 1, 1, 1, 0, 0), new ItemInstance()));

        SetCurrentClub(playerClubs[ClubType.Driver]);
    }

    public int GetPassiveHealthModifiers()
    {
        // Sums the whole spValue of the five non-putter clubs whose stats set 0 has special
        // property 1; a value of 2.7 adds 2. Clubs are loaded first if the list is empty.
        int returnValue = 0;

        if (playerClubs.Count == 0)
        {
            SetupClubs();
        }

        ClubStats stats = EquipmentDefs.GetClubStats(playerClubs[ClubType.Driver].CatalogData, 0);
        if (stats.specialProperty == 1) {
            returnValue += (int)stats.spValue;
        }

        stats = EquipmentDefs.GetClubStats(playerClubs[ClubType.Wood].CatalogData, 0);
        if (stats.specialProperty == 1) {
            returnValue += (int)stats.spValue;
        }

        stats = EquipmentDefs.GetClubStats(playerClubs[ClubType.Iron].CatalogData, 0);
        
        if (stats.specialProperty == 1){
            returnValue += (int)stats.spValue;
        }

        stats = EquipmentDefs.GetClubStats(playerClubs[ClubType.NinjaIron].CatalogData, 0);

        if (stats.specialProperty == 1){
            returnValue += (int)stats.spValue;
        }

        stats = EquipmentDefs.GetClubStats(playerClubs[ClubType.Wedge].CatalogData, 0);

        if (stats.specialProperty == 1){
            returnValue += (int)stats.spValue;
        }

        return returnValue;
    }

    public float CalculateFocusBonus()
    {
        // Nonzero only in sand, and only with a club whose stats set 0 has special property 3.
        float retValue = 0;

        ClubStats stats = EquipmentDefs.GetClubStats(CurrentClub.CatalogData, 0);
        if (GetCurrentTerrain() == GolfTerrain.TerrainType.SAND
            && stats.specialProperty == 3)
        {
            retValue = stats.spValue;
        }

        return retValue;
    }

    public void SetChatOpen()
    {
        golfInput.SetChatOpen();
    }

    public void SetChatClosed()
    {
        golfInput.SetChatClosed();
    }

    //_______ Guide Functions _____//
    //**
    // Calculates the distance the ball would travel with point-blank power (forward only).  Used to pass to guide functions, used to cap shot power
    // */
    public Vector3 CalculateMaxPowerPosition(NGCore.Data.GolfClub club)
    {
        // Uses the launch profiles cached by CalculateMaxShotDistances, so that must have run
        // first. The putter is not in the switch and simulates with a zero profile. Returns the
        // landing point of a full-power shot along the golfer's facing.
        Vector3 facingDirection = golfNinja.parent.transform.forward;

        Vector3 proto = Vector3.zero;
        switch (club.ClubType)
        {
            case ClubType.Driver:
                proto = driverProto;
                break;
            
            case ClubType.Wood:
                proto = woodProto;
                break;

            case ClubType.Iron:
                proto = ironProto;
                break;

            case ClubType.Wedge:
                proto = wedgeProto;
                break;

            case ClubType.NinjaIron:
                proto = ninjaIronProto;
                break;
        }

        Vector3 startingVel = ball.CalculateStartingBallVelocity(1, facingDirection, ball.SetupProto(proto.x, proto.y, proto.z));

        return CalculateShotDistance(startingVel);
    }

    /*
     Simulate the flight of the ball to return the position it will be at (so distance can be calculated most precisely)
     */
    private Vector3 CalculateShotDistance(Vector3 vel)
    {
        // Steps the ball's flight physics from the ball's position until the first bounce or 1000
        // steps. Returns that point without moving the ball or the guide object.
        Vector3 guidePos = ball.transform.position;

        int guideCount = 0;
        bool bounced = false;

        while (guideCount < 1000 && !bounced)
        {
            BallBehaviour.BallStepResult res = ball.StepFlightPhysics(guidePos, vel, guideStep, false);

            guidePos = res.pos;
            vel = res.vel;
            guideCount += 1;
            bounced = res.bounced;
        }

        return guidePos;
    }

    public void SetupDriveGuide(float pow = 1)
    {
        // Club params go into the ball first, because CalculateStartingBallVelocity is called here
        // without a profile. The guide and mesh start at the ball, and DrawGuide later stores the
        // vertices relative to that point.
        SetupCurrentClubParams();
        facingDirection = golfNinja.parent.transform.forward;
        guidePos.transform.position = ball.transform.position;
        guideMesh.transform.position = ball.transform.position;
        guideVelocity = ball.CalculateStartingBallVelocity(pow, facingDirection);
        guidePositions = new List<Vector3>();
        guideMesh.SetActive(true);
        target3d.SetActive(true);

        guideMesh.transform.rotation = Quaternion.identity;

        mesh = guideMesh.GetComponent<MeshFilter>().mesh;
        mesh.Clear();


        DrawDriveGuide();
    }

    public void SetupPutGuide(float pow = 1)
    {
        // The putt guide starts at the ball's putting speed, scaled by pow, along the golfer's
        // facing.
        facingDirection = golfNinja.parent.transform.forward;
        guideVelocity = facingDirection * ball.puttingVelocity.z * pow;
        guidePos.transform.position = ball.transform.position;
        guideMesh.transform.position = ball.transform.position;
        guideGravity = ball.gravity;
        guidePositions = new List<Vector3>();
        guideMesh.SetActive(true);
        guideMesh.transform.rotation = Quaternion.identity;

        mesh = guideMesh.GetComponent<MeshFilter>().mesh;
        mesh.Clear();

        DrawPutGuide();
    }

    /**
     * Remove drive guides.
     * NOTE:  Both putting and shot guide have same obj, so unified in one function
     * */
    public void StopGuide()
    {
        // Only hides the guide; its points and mesh stay until the next setup.
        guideMesh.SetActive(false);
        target3d.SetActive(false);
    }

    public void ResetGuide()
    {
        // Only the local player draws a guide.
        if (isLocalPlayer)
        {
            StopGuide();
            SetupGuide();
        }
    }

    /**
     * Sets up the drive or putt guide on the first call (when terrain is calculated).
     */
    private void SetupGuide()
    {
        // When called outside Update, this leaves guideChanged set, so the next Update rebuilds
        // the guide once more; Update clears the flag after its own call. States other than the
        // two prepping ones draw nothing, so the guide stays hidden.
        guideChanged = true;

        switch (state)
        {
            case GolfState.PREPPING_SHOT:
                SetupDriveGuide();
                break;

            case GolfState.PREPPING_PUT:
                SetupPutGuide();
                break;
        }
    }


    private void DrawDriveGuide()
    {
        // Simulates the shot from the ball until the first bounce or 1000 steps, carrying guidePos
        // along so it ends at the landing point that SetTarget and Range use. A point is kept only
        // after moving more than 4 units from the last kept point, so a 100-unit flight gives
        // about 25 segments.
        int guideCount = 0;
        bool bounced = false;

        SetupCurrentClubParams();

        // guidePos gets the same yaw offset that Update applies.
        Vector3 rotHolder = ninjaModel.eulerAngles;
        rotHolder.y -= 90;
        guidePos.transform.eulerAngles = rotHolder;

        guidePositions.Add(guidePos.transform.position);


        while (guideCount < 1000 && !bounced)
        {

            BallBehaviour.BallStepResult res = ball.StepFlightPhysics(guidePos.transform.position, guideVelocity, guideStep, false);

            guidePos.transform.position = res.pos;
            Vector3 diff = guidePos.transform.position - guidePositions[guidePositions.Count - 1];
            guideVelocity = res.vel;
            
            if (diff.magnitude > 4)
            { 
                guidePositions.Add(guidePos.transform.position);
            }

            guideCount += 1;
            bounced = res.bounced;
        }

        DrawGuide();
    }

    private void DrawPutGuide()
    {
        // Runs up to 500 rolling steps, keeping a point every 2 units. The loop stops early once
        // the simulated ball is within 0.05 of the last kept point.
        SetupCurrentClubParams();
        
        guidePositions.Add(guidePos.transform.position);

        for (int i = 0; i < 500; i++)
        {
            BallBehaviour.BallStepResult res = ball.StepFlightPhysics(guidePos.transform.position, guideVelocity, guideStep, false, true);

            guidePos.transform.position = res.pos;
            Vector3 diff = guidePos.transform.position - guidePositions[guidePositions.Count - 1];
            guideVelocity = res.vel;

            if (diff.magnitude > 2)
            {
                guidePositions.Add(guidePos.transform.position);
            }

            if (diff.magnitude < .05)
            {
                break;
            }
        }

        DrawGuide();
    }

    // Scrolls the guide texture along the guide mesh
    private void UpdateBallGuide()
    {
        // Rebuilds the UVs every frame, two per guide point in the same order DrawGuide uses. The
        // count must match the mesh's vertex count, which holds because both come from
        // guidePositions.
        List<Vector2> uvs = new List<Vector2>();
        guideVanimOffset -= Time.deltaTime * 2f;
        float vOffset = guideVanimOffset;

        for (int i = 0; i < guidePositions.Count; i++)
        {
            uvs.Add(new Vector2(1f, vOffset));
            uvs.Add(new Vector2(0f, vOffset));
            vOffset++;
        }

        mesh.uv = uvs.ToArray();
    }

    // Builds a two sided strip mesh through the guide positions
    private void DrawGuide()
    {
        // Each guide point gives two vertices, 0.6 either side along ninjaRef's forward axis at
        // the point's height. They are stored relative to the ball, because the mesh object sits
        // at the ball. U is 1 or 0 across the strip, and V grows by 1 per point.
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        float vOffset = guideVanimOffset;
        List<int> triangles;

        for (int i = 0; i < guidePositions.Count; i++)
        {
            Vector3 point = guidePositions[i];
            Vector3 halfWidth = ninjaRef.transform.forward * 0.6f;

            Vector3 vertex = new Vector3(point.x + halfWidth.x, point.y, point.z + halfWidth.z);
            vertex -= ball.transform.position;
            vertices.Add(vertex);
            uvs.Add(new Vector2(1f, vOffset));

            vertex = new Vector3(point.x - halfWidth.x, point.y, point.z - halfWidth.z);
            vertex -= ball.transform.position;
            vertices.Add(vertex);
            uvs.Add(new Vector2(0f, vOffset));

            vOffset++;
        }

        // Each pair of points makes a quad of two triangles, written twice with opposite winding
        // so the strip shows from both sides. For example, 3 points give 6 vertices, 2 quads and
        // 24 indices.
        triangles = new List<int>();
        for (int i = 0; i < vertices.Count - 2; i += 2)
        {
            // Front faces
            triangles.Add(i);
            triangles.Add(i + 2);
            triangles.Add(i + 1);
            triangles.Add(i + 1);
            triangles.Add(i + 2);
            triangles.Add(i + 3);

            // Back faces
            triangles.Add(i);
            triangles.Add(i + 1);
            triangles.Add(i + 2);
            triangles.Add(i + 1);
            triangles.Add(i + 3);
            triangles.Add(i + 2);
        }

        mesh.Clear();
        mesh.vertices = vertices.ToArray();
        mesh.triangles = triangles.ToArray();
        mesh.uv = uvs.ToArray();
    }

    public Vector3 GetBallPosition()
    {
        return ballRef.transform.position;
    }

    public GolfTerrain.TerrainType GetCurrentTerrain()
    {
        // Reads the BallBehaviour fresh on each call. The ball must already report a terrain,
        // which WaitForTerrain ensures before the first SetupNextShot.
        return ballRef.GetComponent<BallBehaviour>().GetCurrentTerrain().terrainType;
    }

    // sets up a delay before initiating a function
    IEnumerator DelayFunction(float time, System.Action next)
    {
        // Waits in scaled game time before calling next.
        yield return new WaitForSeconds(time);
        next();
    }

    public bool isShotTaken()
    {
        return ShotTaken;
    }

    public void SetWind(float direction, float speed)
    {
        // The wind points along world forward, turned by -direction degrees about the up axis,
        // with length speed. For example, direction 90 gives (-1, 0, 0) × speed. The label shows
        // one decimal place.
        windDirection = direction;
        windSpeed = speed;
        windSpeedText.text = speed.ToString("0.0");
        ball.windForce = Vector3.forward;
        ball.windForce = Quaternion.AngleAxis(-direction, Vector3.up) * ball.windForce;
        ball.windForce = ball.windForce.normalized * speed;
    }

    private void UpdateWindMeter()
    {
        // Adds the camera yaw so the arrow stays relative to the view. Wind 90 with camera yaw 300
        // gives 390 % 360 = 30 degrees on the arrow's z axis.
        float offset = Camera.main.transform.eulerAngles.y;
        float arrowDirection = windDirection + offset;
        arrowDirection %= 360f;

        var direction = new Vector3(0, 0, arrowDirection);

        windArrow.transform.eulerAngles = direction;
    }

    private void DisplayScore()
    {
        if (!isLocalPlayer)
        {
            return;
        }

        // Par is fixed at 5. Strokes from 5 down to 1 map to par, birdie, eagle, albatross and
        // hole in one. Above par the result is bogey with the excess, so 7 strokes gives bogey 2.
        int myStrokes = statsController.Strokes;
        int par = 5;

        ShotResultsController shotResult = Instantiate(holeResultsPrefab, canvasRef.transform).GetComponent<ShotResultsController>();
        if (myStrokes == par)
        {
            shotResult.SetGameResults(ShotResultsController.GameResults.PAR, 0);
        }
        else if (myStrokes == par - 1)
        {
            shotResult.SetGameResults(ShotResultsController.GameResults.BIRDIE, 0);
        }
        else if (myStrokes == par - 2)
        {
            shotResult.SetGameResults(ShotResultsController.GameResults.EAGLE, 0);
        }
        else if (myStrokes == par - 3)
        {
            shotResult.SetGameResults(ShotResultsController.GameResults.ALBATROSS, 0);
        }
        else if (myStrokes == par - 4)
        {
            shotResult.SetGameResults(ShotResultsController.GameResults.HOLEINONE, 0);
        }
        else if (myStrokes > par)
        {
            shotResult.SetGameResults(ShotResultsController.GameResults.BOGEY,
            myStrokes - par);
        }
    }

    public void CalculateMaxShotDistances()
    {
        // Rebuilds the five non-putter launch profiles and simulates a full-power shot for each
        // along the golfer's facing. It stores the straight-line distance from the golfer to each
        // landing point. playerClubs must hold all five types, or the lookups throw.
        driverProto = ClubLaunchProto(playerClubs[ClubType.Driver], EquipmentDefs.driverProto, EquipmentDefs.driverProtoInc);
        woodProto = ClubLaunchProto(playerClubs[ClubType.Wood], EquipmentDefs.woodProto, EquipmentDefs.woodProtoInc);
        ironProto = ClubLaunchProto(playerClubs[ClubType.Iron], EquipmentDefs.ironProto, EquipmentDefs.ironProtoInc);
        wedgeProto = ClubLaunchProto(playerClubs[ClubType.Wedge], EquipmentDefs.wedgeProto, EquipmentDefs.wedgeProtoInc);
        ninjaIronProto = ClubLaunchProto(playerClubs[ClubType.NinjaIron], EquipmentDefs.ninjaIronProto, EquipmentDefs.ninjaIronProtoInc);
        Vector3 facingDirection = golfNinja.parent.transform.forward;
        Vector3 driveStartingVel = ball.CalculateStartingBallVelocity(1, facingDirection, ball.SetupProto(driverProto.x, driverProto.y, driverProto.z));
        Vector3 woodStartingVel = ball.CalculateStartingBallVelocity(1, facingDirection, ball.SetupProto(woodProto.x, woodProto.y, woodProto.z));
        Vector3 ironStartingVel = ball.CalculateStartingBallVelocity(1, facingDirection, ball.SetupProto(ironProto.x, ironProto.y, ironProto.z));
        Vector3 wedgeStartingVel = ball.CalculateStartingBallVelocity(1, facingDirection, ball.SetupProto(wedgeProto.x, wedgeProto.y, wedgeProto.z));
        Vector3 ninjaIronStartingVel = ball.CalculateStartingBallVelocity(1, facingDirection, ball.SetupProto(ninjaIronProto.x, ninjaIronProto.y, ninjaIronProto.z));


        Vector3 driverLastPos = CalculateShotDistance(driveStartingVel);
        Vector3 woodLastPos = CalculateShotDistance(woodStartingVel);
        Vector3 ironLastPos = CalculateShotDistance(ironStartingVel);
        Vector3 wedgeLastPos = CalculateShotDistance(wedgeStartingVel);
        Vector3 ninjaIronLastPos = CalculateShotDistance(ninjaIronStartingVel);

        float driverDist = Vector3.Distance(driverLastPos, golfNinja.parent.transform.position);
        float woodDist = Vector3.Distance(woodLastPos, golfNinja.parent.transform.position);
        float ironDist = Vector3.Distance(ironLastPos, golfNinja.parent.transform.position);
        float wedgeDist = Vector3.Distance(wedgeLastPos, golfNinja.parent.transform.position);
        float ninjaIronDist = Vector3.Distance(ninjaIronLastPos, golfNinja.parent.transform.position);

        clubMaxDistances[0].club = playerClubs[ClubType.Driver];
        clubMaxDistances[0].distance = driverDist;

        clubMaxDistances[1].club = playerClubs[ClubType.Wood];
        clubMaxDistances[1].distance = woodDist;

        clubMaxDistances[2].club = playerClubs[ClubType.Iron];
        clubMaxDistances[2].distance = ironDist;

        clubMaxDistances[3].club = playerClubs[ClubType.Wedge];
        clubMaxDistances[3].distance = wedgeDist;

        clubMaxDistances[4].club = playerClubs[ClubType.NinjaIron];
        clubMaxDistances[4].distance = ninjaIronDist;
    }

    public float GetMaxDistance()
    {
        // Longest full-power carry among the five clubs.
        return clubMaxDistances.Max(dist => dist.distance);
    }

    public ClubMaxDistance SetClubForDistance(Vector3 point)
    {
        // A club fits when the target lies between 80% and 100% of its full carry, with later
        // entries overriding earlier ones. For example, 180 units fits a 200-unit club, whose
        // range is 160–200. With no fit, the result's club is null.
        float distance = Vector3.Distance(golfNinja.parent.transform.position, point);
        ClubMaxDistance bestClub;
        bestClub = default(ClubMaxDistance);
        for (int i = 0; i < clubMaxDistances.Length; i++)
        {
            if (distance <= clubMaxDistances[i].distance && distance >= (clubMaxDistances[i].distance * 0.8) && ClubAllowed(clubMaxDistances[i].club.CatalogData))
            {
                bestClub = clubMaxDistances[i];
            }
        }

        return bestClub;
    }

    public bool IsPutting()
    {
        // Both putting phases count.
        if (state == GolfState.PUTTING
            || state == GolfState.PREPPING_PUT)
        {
            return true;
        }

        return false;
    }

    public ClubMaxDistance SetClubClosestToFlag()
    {
        ClubMaxDistance bestClub;
        bestClub = default(ClubMaxDistance);

        // Putting always gives the putter. Otherwise the allowed club whose full carry is nearest
        // the flag distance wins. The null check takes the first allowed club even if its gap
        // exceeds the starting minimum. A flag at 150 with wood 220, iron 160 and wedge 90 picks
        // the iron, with a gap of 10.
        if (IsPutting())
        {
            bestClub.club = playerClubs[ClubType.Putter];
            return bestClub;
        }

        float distanceToFlag = Vector3.Distance(golfNinja.parent.transform.position, holeLocation);

        float minDistance = distanceToFlag;

        for (int i = 0; i < clubMaxDistances.Length; i++)
        {
            if (ClubAllowed(clubMaxDistances[i].club.CatalogData))
            {
                float dist = Mathf.Abs(distanceToFlag - clubMaxDistances[i].distance);
                if (dist < minDistance || bestClub.club == null)
                {
                    minDistance = dist;
                    bestClub = clubMaxDistances[i];
                }
            }
        }

        Debug.Log("Going with: " + bestClub.club.CatalogData.DisplayName);
        return bestClub;
    }

    private bool ClubAllowed(NGCore.Data.GolfClub club)
    {
        // After OB, water or a reset, the last playable lie decides. The driver is allowed only on
        // the tee; iron, wood and wedge on fairway, tee or bridge; the ninja iron in rough, sand
        // or deep rough; the putter only on the green. Any other club is refused.
        GolfTerrain.TerrainType terrain = GetCurrentTerrain();

        if (terrain == GolfTerrain.TerrainType.OB
            || terrain == GolfTerrain.TerrainType.WATER
            || useLastTerrain)
        {
            terrain = lastTerrainType;
        }

        // Rock and mushroom play like the fairway
        if (terrain == GolfTerrain.TerrainType.ROCK || terrain == GolfTerrain.TerrainType.MUSHROOM)
        {
            terrain = GolfTerrain.TerrainType.FAIRWAY;
        }

        switch (club.ClubType)
        {
            case ClubType.Driver:
                if (terrain == GolfTerrain.TerrainType.TEE)
                { return true; }
                else return false;

            case ClubType.Iron:
                if (terrain == GolfTerrain.TerrainType.FAIRWAY ||
                    terrain == GolfTerrain.TerrainType.TEE ||
                    terrain == GolfTerrain.TerrainType.BRIDGE)
                { return true; }
                else return false;

            case ClubType.NinjaIron:
                if (terrain == GolfTerrain.TerrainType.ROUGH ||
                    terrain == GolfTerrain.TerrainType.SAND ||
                    terrain == GolfTerrain.TerrainType.DEEP_ROUGH)
                { return true; }
                else return false;

            case ClubType.Wood:
                if (terrain == GolfTerrain.TerrainType.FAIRWAY ||
                    terrain == GolfTerrain.TerrainType.TEE ||
                    terrain == GolfTerrain.TerrainType.BRIDGE)
                { return true; }
                else return false;

            case ClubType.Wedge:
                if (terrain == GolfTerrain.TerrainType.FAIRWAY ||
                    terrain == GolfTerrain.TerrainType.TEE ||
                    terrain == GolfTerrain.TerrainType.BRIDGE)
                { return true; }
                else return false;

            case ClubType.Putter:
                if (terrain == GolfTerrain.TerrainType.GREEN)
                { return true; }
                else return false;

            default:
                return false;
        }
    }

    private void SetTarget(Vector3 pos)
    {
        RaycastHit hit;
        // Casts down from the guide's end, with 1 << 8 selecting only layer 8. The target sits 5
        // units above the hit, tilted to the surface normal, then turned 90 degrees about x and
        // scaled by the aerial percent. With no hit, the target keeps its old pose.
        int layerMask = 1 << 8;
        if (Physics.Raycast(pos, Vector3.down, out hit, Mathf.Infinity, layerMask))
        {
            Vector3 scaleTarget = hit.point;
            scaleTarget.y += 5;
            target3d.transform.position = scaleTarget;
            Quaternion rot = Quaternion.FromToRotation(target3d.transform.up, hit.normal) * target3d.transform.rotation;
            Vector3 newRot = rot.eulerAngles;
            newRot.x += 90;
            target3d.transform.eulerAngles = newRot;

            if (FindObjectOfType<AerialCameraPositionController>())
            { 
                float target3dScale = FindObjectOfType<AerialCameraPositionController>().CurrentPercent;
                target3d.transform.localScale = (new Vector3(0.3f, 0.3f, 0.3f)) * target3dScale;
            }
        }
    }

    private void UpdateGameTimer()
    {
        // Counts up from zero once the flyby is over. The text shows minutes and zero-padded
        // seconds, so 125.7 s displays as "2:05".
        if (FlybyAnimation)
        {
            return;
        }

        if (this.IsTimerStarted)
        {
            secondsElapsed += Time.deltaTime;
        }

        int minutes = (int)secondsElapsed / 60;
        int seconds = (int)(secondsElapsed % 60);
        timeRemaining.text = minutes + ":" + seconds.ToString("00");
    }

    public GameObject ShotStartLocation { get; set; }


    public void SetHiddenPoint()
    {
        // Stores where the target currently stands.
        hiddenAimPoint = target3d.transform.position;
    }

    public void UpdateTarget(Vector3 hitpoint)
    {
        // Switches to the club that fits the aim distance if that club is the driver, wood, iron
        // or wedge. A ninja iron result, or no fit, leaves the current club in place.
        ClubMaxDistance club = SetClubForDistance(hitpoint);
        if (CurrentClub != club.club)
        {
            if (club.club == playerClubs[ClubType.Driver])
            {
                SetCurrentClub(playerClubs[ClubType.Driver]);
            }
            else if (club.club == playerClubs[ClubType.Wood])
            {
                SetCurrentClub(playerClubs[ClubType.Wood]);
            }
            else if (club.club == playerClubs[ClubType.Iron])
            {
                SetCurrentClub(playerClubs[ClubType.Iron]);
            }
            else if (club.club == playerClubs[ClubType.Wedge])
            {
                SetCurrentClub(playerClubs[ClubType.Wedge]);
            }
        }

        //Power Bar
        Vector3 maxPowerPosition = CalculateMaxPowerPosition(CurrentClub.CatalogData);

        // shotDistance is capped at the club's full carry (times ExtraPower when active). For
        // clubs other than the ninja iron and wedge it is raised to 80% of the carry; otherwise it
        // equals the aim distance. With a 200-unit club, an aim of 250 gives 200 and powerPercent
        // 1. With Double Power it stays 250, giving powerPercent 1.25. An aim of 100 with an iron
        // gives 160 and 0.8.
        if (ExtraPower != 0 && Vector3.Distance(golfNinja.parent.transform.position, hitpoint) > Vector3.Distance(golfNinja.parent.transform.position, maxPowerPosition) * ExtraPower)
        {
            this.shotDistance = Vector3.Distance(golfNinja.parent.transform.position, maxPowerPosition) * ExtraPower;
        }
        else if (ExtraPower == 0 && Vector3.Distance(golfNinja.parent.transform.position, hitpoint) > Vector3.Distance(golfNinja.parent.transform.position, maxPowerPosition))
        {
            this.shotDistance = Vector3.Distance(golfNinja.parent.transform.position, maxPowerPosition);
        }
        else if (Vector3.Distance(golfNinja.parent.transform.position, hitpoint) / Vector3.Distance(golfNinja.parent.transform.position, maxPowerPosition) < 0.8
            && CurrentClub.CatalogData.ClubType != ClubType.NinjaIron && CurrentClub.CatalogData.ClubType != ClubType.Wedge)
        {
            this.shotDistance = Vector3.Distance((golfNinja.parent.transform.position), maxPowerPosition) * 0.8f;
        }
        else
        {
            this.shotDistance = Vector3.Distance(golfNinja.parent.transform.position, hitpoint);
        }

        powerPercent = shotDistance / Vector3.Distance(golfNinja.parent.transform.position, maxPowerPosition);

        //Look at target location with ninja
        hitpoint.y = ninjaRef.transform.position.y;
        // The golfer turns to the aim point at its own height, then pitch and roll are cleared.
        // The guide is rebuilt for the new facing.
        golfNinja.parent.transform.LookAt(hitpoint);

        //Fix rotation
        Vector3 rotation = golfNinja.parent.transform.eulerAngles;
        rotation.x = 0;
        rotation.z = 0;
        golfNinja.parent.transform.eulerAngles = rotation;

        ResetGuide();
    }

    public void PlusOneStroke()
    {
        // Shows a "+1 Stroke" label in the terrain display slot, which SetupNextShot and
        // SwitchToRunning later destroy. The stroke count is not changed here.
        if (isLocalPlayer)
        {
            terrainDisplay = Instantiate<GameObject>(terrainDisplayPrefab, canvasRef.transform);
            terrainDisplay.GetComponent<TextMeshProUGUI>().text = "+1 Stroke";
        }
    }

    void CheckMovingPlatform()
    {
        RaycastHit hit;
        int layerMask = 1 << 8;
        // Casts down from 5 units above the golfer's parent, on layer 8 only. On a
        // MovingTerrainController, the golfer moves by speed × direction × deltaTime, negated when
        // Forward is false, and the guide is rebuilt on every such frame.
        Vector3 raySource = ninjaRef.transform.parent.position;
        raySource.y += 5;
        Physics.Raycast(raySource, Vector3.down, out hit);
        if (Physics.Raycast(raySource, Vector3.down, out hit, Mathf.Infinity, layerMask))
        {
            MovingTerrainController mPlat = hit.collider.GetComponent<MovingTerrainController>();
            if (mPlat)
            {
                var posH = ninjaRef.transform.parent.position;
                //Moves in forward direction of platform
                if (mPlat.Forward)
                    posH += mPlat.speed * mPlat.direction * Time.deltaTime;
                //Moves in opposite direction
                else
                    posH += mPlat.speed * (mPlat.direction * -1) * Time.deltaTime;
                ninjaRef.transform.parent.position = posH;
                ResetGuide();
            }
        }
    }

    float GetYardage()
    {
        // Ball-to-golfer distance in yards: 330 units with yardDivider 3 gives 110.
        return Vector3.Distance(ball.transform.position, ninjaRef.transform.position) / yardDivider;
    }

    void UseGolfPowerup()
    {
        // Each power-up lasts one drive. Perfect Focus is cleared and its input state turned off,
        // and ExtraPower is reset to 0. Each shows a "-" label under the object named
        // "PowerupText".
        if (PerfectFocus)
        {
            PerfectFocus = false;
            GameObject powerUpTextLocation = GameObject.Find("PowerupText");
            GameObject powerUpText;
            powerUpText = Instantiate(powerUpTextPrefab, powerUpTextLocation.transform);
            powerUpText.GetComponent<Text>().text = "- Perfect Focus";
            GetComponentInParent<GamePlayer>().GolfInput.DeactivatePerfectFocus();
        }
        if (ExtraPower != 0)
        {
            GameObject powerUpTextLocation = GameObject.Find("PowerupText");
            GameObject powerUpText;
            powerUpText = Instantiate(powerUpTextPrefab, powerUpTextLocation.transform);
            if (ExtraPower == 2)
            {
                powerUpText.GetComponent<Text>().text = "- Double Power";
            }
            ExtraPower = 0;
        }
    }

    public void ActivatePerfectFocus()
    {
        // Stays on until UseGolfPowerup clears it on the next drive.
        PerfectFocus = true;
    }

    public void ActivateDoublePower()
    {
        // Doubles the aim range that UpdateTarget allows, until the next drive.
        ExtraPower = 2;
    }

    void PlaySwingEffect()
    {
        // Plays the swing effect for the club type from the effect controller above the ninja. The
        // putter has none.
        var golfNinjaEffectController = ninjaRef.GetComponentInParent<GolfNinjaEffectController>();
        switch (CurrentClub.CatalogData.ClubType)
        {
            case ClubType.Driver:
                golfNinjaEffectController.PlayDriverSwingEffect();
                break;

            case ClubType.Wood:
                golfNinjaEffectController.PlayWoodSwingEffect();
                break;

            case ClubType.Iron:
                golfNinjaEffectController.PlayIronSwingEffect();
                break;

            case ClubType.NinjaIron:
                golfNinjaEffectController.PlayNinjaIronSwingEffect();
                break;

            case ClubType.Wedge:
                golfNinjaEffectController.PlayWedgeSwingEffect();
                break;

            case ClubType.Putter:
                break;
        }
    }
}
