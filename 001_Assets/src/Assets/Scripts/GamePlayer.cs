/*
 * Wires one player's golf, running, ball, powerup and stats components to scene objects and shows
 * the chosen ninja skin. Awake finds HUD and input objects by tag and hands them to the golf
 * input, golf controller and running behaviour. Start then hides the shot controls. SetSkin waits
 * in a coroutine until the local inventory has an equipped skin, then instantiates the skin model
 * under the ninja model and refreshes the golf controller's sockets. GamePlayerManager creates
 * these instances and sets the player number, display name, skin and, for bots, the bot component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GamePlayer : MonoBehaviour
{
    /// <summary>
    /// These references are assigned on the prefab in the inspector; the public getters below
    /// expose them read-only.
    /// </summary>
    [SerializeField] GolfController _golfController;
    [SerializeField] GolfInput _golfInput;
	[SerializeField] GolfNinjaBehavior _golfNinjaBehaviour;
    [SerializeField] RunningController _runningController;
    [SerializeField] RunningBehavior _runningBehaviour;
    [SerializeField] BallBehaviour _ballBehaviour;
    [SerializeField] PowerupController _powerupController;
	[SerializeField] GameObject _ballTargetOffset;
	[SerializeField] GameObject _runCameraSocket;
	[SerializeField] GameObject _golfCameraSocket;
	[SerializeField] GameObject _victroyCameraSocket;
	[SerializeField] GameStatsController _GameStats;
	[SerializeField] GameObject _ninjaModel;
	private GameObject _currentSkinModel;

	public GolfController GolfController { get { return _golfController; } }
	public GolfInput GolfInput { get { return _golfInput; } }
	public GolfNinjaBehavior GolfNinja { get { return _golfNinjaBehaviour; } }
	public RunningController RunningController { get { return _runningController; } }
	public RunningBehavior RunningBehavior { get { return _runningBehaviour; } }
	public BallBehaviour Ball { get { return _ballBehaviour; } }
	public PowerupController PowerupController { get { return _powerupController; } }
	public GameObject BallTargetOffset { get { return _ballTargetOffset; } }
	public GameObject RunCameraSocket { get { return _runCameraSocket; } }
	public GameObject GolfCameraSocket { get { return _golfCameraSocket; } }
	public GameObject VictoryCameraSocket { get { return _victroyCameraSocket; } }
	public GameStatsController GameStats { get { return _GameStats; } }

	/// <summary>
	/// Set only once the skin coroutine finishes, so it stays null until the model exists.
	/// </summary>
	public string CurrentSkinName { get; private set; }
	public string DisplayName { get; set; }

	/// <summary>
	/// Assigned only for networked humans in multiplayer; bots and single-player leave it null.
	/// </summary>
	public NetworkPlayer NetworkPlayer { get; set; }

    public NinjaGameMode GameMode { get; set; }

	public bool IsGameOver { get; set; }
	public bool IsBot { get; set; }

    /// <summary>
    /// FindGameObjectWithTag only returns active objects, so the lookups must run before Start
    /// deactivates the controls; each tagged object must be present in the scene or the chained
    /// GetComponent calls throw.
    /// </summary>
    private void Awake()
    {
		AssignGolfInputReferences();
		AssignGolfControllerReferences();
		AssignRunningBehaviourReferences();
    }

	/// <summary>
	/// Hides the shot aiming objects that Awake just found; when several players are instantiated
	/// in one loop, each Awake runs before any Start.
	/// </summary>
	void Start()
    {
        DisableControls();
    }

	/// <summary>
	/// Marks the stats as not the local player's so they are not treated as local results.
	/// </summary>
	public void CreateBot(BotPlayer.BotSyncData botData)
	{
		var bot = gameObject.AddComponent<BotPlayer>();
		bot.Create(this, botData);
		GameStats.IsLocalPlayerStats = false;
	}

    /// <summary>
    /// The player number lives on the golf controller, so reading or changing it here reads or
    /// changes the controller's value.
    /// </summary>
    public int GetPlayerNumber()
    {
        return _golfController.PlayerNumber;
    }

    public void SetPlayerNumber(int playerNumber)
    {
        _golfController.PlayerNumber = playerNumber;
    }

    /// <summary>
    /// The skin appears later rather than on this call, because loading waits in a coroutine.
    /// </summary>
    public void SetSkin(string skinName)
	{
        StartCoroutine(WaitForPlayFab(skinName));
    }
	
	private IEnumerator WaitForPlayFab(string skinName)
	{
        // Polls once per frame and waits on the local player's equipped skin even when loading a
        // remote or bot skin, so no model appears until local inventory data has loaded.
        while (DataStore.LocalPlayerData.Inventory.CurrentSkin == null)
        {
            yield return null;
        }

		CurrentSkinName = skinName;
		// The skin resource is chosen by the passed name, not by the inventory's skin.
		var skin = NinjaSkinLoader.LoadSkinResource(skinName);
		_currentSkinModel = Instantiate(skin, _ninjaModel.transform);
		// Forwards animation events from the new model to the running behaviour.
		_currentSkinModel.AddComponent<AnimationEventListener>().Runner = _runningBehaviour;
		// Runs after the model is instantiated so the golf controller can pick up sockets from the
		// new model.
		_golfController.UpdateSockets();
	}

	/// <summary>
	/// Called by GamePlayerManager one frame after creation, before the player enters golf mode.
	/// </summary>
	public void Init()
	{
		_golfController.UpdateSpawnLocation();
	}

	private void DisableControls()
	{
		_golfInput.pullBall.SetActive(false);
		_golfInput.shotAim.SetActive(false);
		_golfInput.arrow.SetActive(false);
		_golfInput.target.SetActive(false);

		_golfController.guidePos.SetActive(false);
	}

	private void AssignGolfInputReferences()
	{
		// Every player instance shares these scene-wide UI objects, since tags resolve to the same
		// objects each time.
		_golfInput.canvasRect = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<RectTransform>();

		_golfInput.pullBall = GameObject.FindGameObjectWithTag("PullBackBall");
		_golfInput.shotAim = GameObject.FindGameObjectWithTag("ShotAim");
		_golfInput.arrow = GameObject.FindGameObjectWithTag("Arrow");
		_golfInput.target = GameObject.FindGameObjectWithTag("Target");
		_golfInput.startShotLocation = GameObject.FindGameObjectWithTag("StartShotLocation");
		// The PowerPercent object supplies both the text found on a child and the image on the
		// object itself.
		_golfInput.powerPercentText = GameObject.FindGameObjectWithTag("PowerPercent").GetComponentInChildren<Text>();
		_golfInput.powerPercentImage = GameObject.FindGameObjectWithTag("PowerPercent").GetComponent<Image>();
		_golfInput.powerMeter = GameObject.FindGameObjectWithTag("PowerMeter").GetComponent<Image>();
	}

	private void AssignGolfControllerReferences()
	{
		_golfController.canvasRef = GameObject.FindGameObjectWithTag("MainCanvas");
		_golfController.guidePos = GameObject.FindGameObjectWithTag("GuidePos");
		_golfController.guideMesh = GameObject.FindGameObjectWithTag("GuideMesh");
		_golfController.windArrow = GameObject.FindGameObjectWithTag("WindMeterArrow");
		_golfController.windSpeedText = GameObject.FindGameObjectWithTag("WindMeterSpeed").GetComponentInChildren<Text>();
		_golfController.golfHUD = GameObject.FindGameObjectWithTag("GolfHud");
		_golfController.runningHUD = GameObject.FindGameObjectWithTag("RunningHUD");
		_golfController.target3d = GameObject.FindGameObjectWithTag("3DTarget");
		_golfController.GameTimerObject = GameObject.FindGameObjectWithTag("GameTimer");
		_golfController.victoryOverlay = GameObject.FindGameObjectWithTag("VictoryOverlay");
		_golfController.persistentHUD = GameObject.FindGameObjectWithTag("PersistentHUD");
		_golfController.cameraLookPosition = GameObject.FindGameObjectWithTag("TouchPosTarget");
		// The same StartShotLocation object is also given to the golf input above.
		_golfController.ShotStartLocation = GameObject.FindGameObjectWithTag("StartShotLocation");
		_golfController.ClubSelect = GameObject.FindGameObjectWithTag("ClubSelection");
		_golfController.debugMenu = GameObject.FindGameObjectWithTag("DebugMenu");
		_golfController.shotHUD = GameObject.FindGameObjectWithTag("ShotHUD");
		_golfController.flagPointer = GameObject.FindGameObjectWithTag("FlagPointer");
	}

	/// <summary>
	/// The health controller is taken from the HealthController-tagged object, which must carry
	/// that component.
	/// </summary>
	private void AssignRunningBehaviourReferences()
	{
		_runningBehaviour.waypoints = GameObject.FindGameObjectWithTag("Waypoints");
		_runningBehaviour.healthController = GameObject.FindGameObjectWithTag("HealthController").GetComponent<HealthController>();
		_runningBehaviour.vStick = GameObject.FindGameObjectWithTag("vStick");
	}
}
