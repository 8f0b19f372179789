/*
 * Runs a player or bot character through the running phase between golf shots. For the local
 * player, Update turns mouse and key presses into queued commands. Update3PActionControls then
 * reads touches and drains that queue into a virtual stick and a camera drag, and runs the
 * movement, attack, jump and animation updates in a fixed order. Bots use InitBot, SetBotHeading
 * and UpdateBotLocomotion instead. Both share velocity, currentSpeed, currentHeading and the jump
 * state, and raycasts keep the character on the ground and out of walls. The run ends in golf mode
 * on death, or once the local player reaches the ball with no aggro enemies left; Setup must run
 * before any material or animation call.
 */
using NGCore.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class RunningBehavior : MonoBehaviour
{
    /// <summary>
    /// Horizontal movement per second that the locomotion substeps apply; it is zeroed whenever the
    /// stick is released or the run starts.
    /// </summary>
    public Vector3 velocity { get; set; }

    public bool HasKilled { get; set; }

    public float startDelay = 1f;
    public float speed = 1f;
    public float accel = 1f;
    public float decel = 1f;
    public float rotationDecel = 1f;
    public float laneWidth = 10f;
    public float laneChangeTime = 1f;
    public float currentLaneChangeTime;
    public float jumpForce = 1f;
    public float gravity = 2f;
    public float swipeSensitivity = 0.1f;
    public float swipeSensitivityV = 0.1f;
    public float readyToAttackWindow = 1f;
    public float meleeDistance = 15f;
    public float rotationSpeed;

    public GameObject waypoints;

    bool changingLanes;
    bool isJumping;
    bool isRolling;
    bool isDead;
    bool isAttacking;
    /// <summary>
    /// Counts down after each attack; the attack is active while it is above zero, and a queued
    /// combo fires once it drops to 0.1 or below.
    /// </summary>
    float readyToAttackTimer;
    Animator animController;
    /// <summary>
    /// Last state given to SetAnimState; once it is DEATH, SetAnimState ignores all later requests.
    /// </summary>
    AnimState animState;
    GameController gameController;
    public RunningController runningController;
    public GolfController golfController;
    bool started;
    bool movingLeft;
    bool startedAnims;
    bool hasSyncedPosition;

    bool actionTaken;
    int pathIndex;
    /// <summary>
    /// Refreshed at the end of every Update from golfController.ballRef, so between frames it holds
    /// the ball's last known position.
    /// </summary>
    Vector3 ballPosition;
    Vector3 currentDestination;
    /// <summary>
    /// Facing direction of the character; it changes only while moving, so the character keeps its
    /// last facing when stopped.
    /// </summary>
    Vector3 currentHeading;
    /// <summary>
    /// Horizontal unit vector that the stick axes are measured against, and that the camera drag
    /// rotates.
    /// </summary>
    Vector3 cameraFacing = Vector3.forward;
    /// <summary>
    /// Set to a magnitude of 100 by KnockBack and decayed by UpdateKnockBack; it stays zero outside
    /// a knockback.
    /// </summary>
    Vector3 knockBackForce;
    Vector3 jumpVelocity;
    RunStage runStage;
    /// <summary>
    /// Raised and lowered by AddAggroEnemy and RemoveAggroEnemy; the local run can only end at the
    /// ball while it is zero or less, and Die resets it to zero.
    /// </summary>
    public int aggroCount;

    [Header("Arrow To Ball")]
        public GameObject arrowToBall;

        public float attackSpeed;
        public float attackDecel;
        float attackBoost;

        float waistHeight = 5f;
        bool bFinishedWaypoints;
        /// <summary>
        /// Screen-pixel anchor of the virtual stick; drag offsets are measured from it, and
        /// Handle3PVStick pulls it after the finger once past full deflection.
        /// </summary>
        Vector2 mouseDownPos;
        bool startedAction;
        float downTimer;
        bool bMouseDown;
        float currentSpeed;
        /// <summary>
        /// Taken from the GolfTerrain underfoot on each ground contact and multiplied into
        /// GetMaxRunSpeed; it is 1 on ground without a GolfTerrain.
        /// </summary>
        float terrainSpeedModifier = 1f;
        float vStickWeight;

        public float jumpHeight;

        float lastDir;

        public bool isDebug;
        public float cameraY;
        /// <summary>
        /// Makes TakeDamage return without effect while set.
        /// </summary>
        bool invulnerable;
		/// <summary>
		/// Triples the stick-derived speed in Handle3PVStick while set.
		/// </summary>
		bool speedBoost;
    [Header("Health")]
        public HealthController healthController;
        public int maxHealth;
        public int currentHealth { get; private set; }
        RunNinjaEffectController effectController;

    GamePlayer gamePlayer;
    bool isLocalPlayer;

	[SerializeField]
	Transform ninjaModel;
	/// <summary>
	/// Renderer material saved by Setup, so that FlashHitEnd and OnDisable can put it back after
	/// the red hit flash.
	/// </summary>
	Material originalMat;
	private SkinnedMeshRenderer modelRenderer;

    /// <summary>
    /// Each state is turned into an animator state name in CrossFadeToNewAnim.
    /// </summary>
    enum AnimState
    {
	    RUN,
	    JUMP,
		MOVE_LEFT,
		MOVE_RIGHT,
		ATTACK_LEFT,
		ATTACK_RIGHT,
		SLIDE,
		DEATH,
		IDLE,
		JUMP_START,
		ROLL,
        KNOCKBACK,
        ATTACK_START,
        ATTACK_SWING,
        ATTACK_FOLLOW,
        GROUND_ATTACK,
        STUMBLE,
        COMBO1,
        COMBO2,
        COMBO3,
        COMBO4,
        COMBO5,
        COMBO6

    }


    enum RunStage
    {
        TO_NEXT_START,
        ON_PATH,
        TO_BALL,
        ALWAYS_BALL
    }

    GameObject stick;
    public GameObject vStick { get; set; }
    public float maxvStickMag;

    public PointerController pointerController;

    Transform weaponSocket;
    GameObject currentWeaponModel;
    WeaponStats currentWeaponStats;

    /// <summary>
    /// Filled in Update with pointer positions normalized to 0..1 of the screen, and drained in
    /// Update3PActionControls, which scales them back to pixels.
    /// </summary>
    Queue<RunnerCommand> inputEvents = new Queue<RunnerCommand>();
    Vector2 clickOrigin;
    Vector2 rClickOrigin;
    bool bWASDOn;
    /// <summary>
    /// Pointer ids that own the stick and the camera drag; -1 means no pointer owns it.
    /// </summary>
    int vStickID = -1;
    int vCameraID = -1;
    float rotationMomentum;
    /// <summary>
    /// Index of the next combo swing, cycling through 0..5.
    /// </summary>
    int currentCombo;
    bool queueComboAttack;
    /// <summary>
    /// IsSliding reports this above zero; both Jump and PlayAttack reset it to zero.
    /// </summary>
    float slideTimer;
    /// <summary>
    /// Camera pitch in degrees, kept within -17..55 by Handle3PCameraMove.
    /// </summary>
    float runCameraPitch;

	void OnEnable()
	{
		// The subscription made here lets OnEnterGameMode react to mode changes; OnDisable removes
		// it again.
		EventManager.OnEnterGameMode += OnEnterGameMode;
	}
	
	void OnDisable()
	{
        // Puts the original material back in case the object is disabled during a hit flash.
        if(modelRenderer != null)
		    modelRenderer.material = originalMat;

        EventManager.OnEnterGameMode -= OnEnterGameMode;
	}
	
	/// <summary>
	/// Setup runs on every player's mode change, but only this runner's own player switching to
	/// Golf revives it and hands control to golfController.
	/// </summary>
	void OnEnterGameMode(GamePlayer player)
	{
       Setup();  

		if(gamePlayer == player && player.GameMode == NinjaGameMode.Golf)
        {
			isDead = false;
			animState = AnimState.RUN;
			golfController.SwitchToGolf();
        }
	}

    /// <summary>
    /// Picks the ball or the closest enemy inside a cone toward the ball, whichever is nearer on
    /// the horizontal plane. For example, with the ball 100 units away and an enemy 40 units away
    /// inside the cone, the enemy becomes the destination. Players who are not local always head
    /// for the ball.
    /// </summary>
    public void GetNextAutoWaypoint()
    {
        Vector3 bpos = ballPosition - transform.position;
        bpos.y = 0f;

        Vector3 enemyPos = runningController.GetClosestEnemyPosWithinCone(transform.position, bpos.normalized, 0.85f);
        
        Vector3 epos = enemyPos - transform.position;

        epos.y = 0f;
        if(!isLocalPlayer || bpos.magnitude < epos.magnitude)
            currentDestination = ballPosition;
        else
            currentDestination = enemyPos;

    }

    /// <summary>
    /// Keys give stick-style offsets with the same signs as a drag (anchor minus finger), so A acts
    /// like dragging left. D is checked after A and W after S, so each of those wins when both keys
    /// of its pair are held.
    /// </summary>
    public void UpdateWASD_VStick()
    {
        if(isDead) return;
        float x = 0.0f;
        float y = 0.0f;

        if(Input.GetKey(KeyCode.A))
            x = 1f;

        if(Input.GetKey(KeyCode.D))
            x = -1f;

        if(Input.GetKey(KeyCode.S))
            y = 1f;
        if(Input.GetKey(KeyCode.W))
            y = -1f;



        // Once any key is pressed, bWASDOn keeps this path running every frame. With all keys
        // released the direction is zero, so velocity becomes zero.
        if(x != 0 || y != 0 || bWASDOn)
        {
            bWASDOn = true;
            Handle3PVStick(x, y, Vector2.zero);
        }

        // A jump fires when Space is released, not when it is pressed.
        if(Input.GetKeyUp(KeyCode.Space))
            Jump();

    }


	/// <summary>
	/// Touches are handled first. Only the first two touches can claim a role: a touch starting on
	/// the left half drives the stick, and one on the right half drives the camera. Queued mouse
	/// events follow, then the per-frame updates run in order.
	/// </summary>
	public void Update3PActionControls()
	{
        // Touch 
		int i = 0;
		for( ; i < Input.touchCount; i ++)
		{			
			Touch touch = Input.GetTouch(i);

            // The i < 2 test stops a third or later finger from taking over the stick or the
            // camera.
            if (touch.phase == TouchPhase.Began && i < 2)
			{
                if(touch.position.x < Screen.width/2)
                {
                    clickOrigin = touch.position;
                    mouseDownPos = touch.position;
                    vStickID = touch.fingerId;
                    // Fading the stick graphic out here hides it while a finger holds it; it fades
                    // back in when that finger lifts.
                    StartCoroutine(FadeOutvStick());
                }                
                else
                {  
                    rClickOrigin = touch.position;
                    vCameraID = touch.fingerId;
                }
			}

            if (touch.phase == TouchPhase.Moved)
			{
                if(touch.fingerId == vStickID)
                {
                    // Offsets are in screen widths on both axes, so the scale is the same
                    // horizontally and vertically. On a 1000-pixel screen, a finger 50 pixels left
                    // of the anchor gives x = 0.05.
                    float x = (mouseDownPos.x - touch.position.x) / Screen.width;
                    float y = (mouseDownPos.y - touch.position.y) / Screen.width;            
                    Handle3PVStick(x, y, touch.position);
                }
                else if(touch.fingerId == vCameraID)
                {
                    float x = (rClickOrigin.x - touch.position.x) / Screen.width;
                    float y = (rClickOrigin.y - touch.position.y) / Screen.width;
                    // The camera uses the change since the last move, because the origin is
                    // updated each time, while the stick uses the full offset from its anchor.
                    rClickOrigin = touch.position;
                    Handle3PCameraMove(x, y);
                }
			}

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
                if(touch.fingerId == vStickID)
                {
                    // Lifting the stick finger stops the character at once and returns the stick
                    // graphic to its anchor.
                    bMouseDown = false;
                    currentSpeed = 0f;
                    velocity = Vector3.zero;
                    vStickID = -1;
                    ResetvStick(clickOrigin);
                    StartCoroutine(FadeInvStick());
                }
                else if(touch.fingerId == vCameraID)
                    vCameraID = -1;
			}
        }        
		
		// The counter i carries on from the touch loop, and each queued event's place in that
		// count is the id stored in vStickID or vCameraID and compared on move and release.
		while(inputEvents.Count > 0)
		{
            RunnerCommand c = inputEvents.Dequeue();
			InputData dat = c.inputData;
			// Positions were queued as screen fractions, so they are scaled back to pixels here; z
			// is passed through unchanged.
			dat.pointerPosition = new Vector3(c.inputData.pointerPosition.x * Screen.width, c.inputData.pointerPosition.y * Screen.height, c.inputData.pointerPosition.z);

            if(!isDead)
            { 
                if (c.inputData.inputType == InputType.MouseDown)
                {                                        
                    if(dat.pointerPosition.x < Screen.width/2)
                    {
                        clickOrigin = dat.pointerPosition;
                        mouseDownPos = dat.pointerPosition;
                        // While the keyboard drives the stick, a mouse press does not take it
                        // over.
                        if(!bWASDOn) vStickID = i;                        
                    }                
                    else
                    {
                        rClickOrigin = dat.pointerPosition;
                        vCameraID = i;
                    }
                }        

                if (c.inputData.inputType == InputType.MouseMove)
                {
                    if(i == vStickID)
                    {
                        float x = (mouseDownPos.x - dat.pointerPosition.x) / Screen.width;
                        float y = (mouseDownPos.y - dat.pointerPosition.y) / Screen.width;            
                        Handle3PVStick(x, y, clickOrigin);
                    }
                    else if(i == vCameraID)
                    {
                        float x = (rClickOrigin.x - dat.pointerPosition.x) / Screen.width;
                        float y = (rClickOrigin.y - dat.pointerPosition.y) / Screen.width;
                        rClickOrigin = dat.pointerPosition;
                        Handle3PCameraMove(x, y);
                    }
                }

                if (c.inputData.inputType == InputType.MouseUp)
                {
                    if(i == vStickID)
                    {
                        bMouseDown = false;
                        currentSpeed = 0f;
                        velocity = Vector3.zero;
                        vStickID = -1;
                    }                
                    else if(i == vCameraID)
                        vCameraID = -1;
                }        
            }     

            i ++;
        }

        // With no pointer on the stick, the character stops unless it is attacking. This runs
        // before UpdateWASD_VStick, so keyboard movement can still set velocity again in the same
        // frame.
        if(vStickID == -1)
        {                
        	if(!isAttacking)
            {
        		currentSpeed = 0f;
        		velocity = Vector3.zero;
            }
        }

        // The order matters: stick input sets velocity, attacking can fire a queued combo,
        // locomotion moves with that velocity, the jump step fixes the height, and the run or idle
        // animation follows currentSpeed. The camera reads the final position last.
        UpdateWASD_VStick();
        UpdateAttacking();
		Update3PLocomotion();
        UpdateJump();
        UpdateRunIdleAnims();

        Camera.main.GetComponent<GolfCameraBehaviour>().Update3PRunnnigCamera();
    }

    /// <summary>
    /// The caller reports whether the remote character is moving. Jumping and attacking keep their
    /// own animations, and the change to idle blends over 0.2 seconds.
    /// </summary>
    public void UpdateRemotePlayerAnims(bool isRunning)
    {
        if(isJumping || isAttacking)
        	return;
        if(animState == AnimState.RUN && !isRunning)
        {
        	SetAnimState(AnimState.IDLE, 0.2f);
        }
        else if(animState == AnimState.IDLE && isRunning)
        {
            SetAnimState(AnimState.RUN);
        }
    }
	 
    /// <summary>
    /// The local form of the run and idle switch, driven by currentSpeed rather than a flag.
    /// </summary>
    void UpdateRunIdleAnims()
    {
        if(animState == AnimState.RUN && currentSpeed == 0f)
        {
        	SetAnimState(AnimState.IDLE);
        }
        else if(animState == AnimState.IDLE && currentSpeed > 0f)
        {
            SetAnimState(AnimState.RUN);
        }
    }

    /// <summary>
    /// The horizontal drag turns the facing about the vertical axis. For example, x = 0.01 at a
    /// 0.0167-second frame gives about -1.67 degrees. The vertical drag adds y times 100 degrees of
    /// pitch, so y = 0.01 adds 1 degree.
    /// </summary>
    public void Handle3PCameraMove(float x, float y)
    {
    	cameraFacing = Quaternion.AngleAxis(x * Time.deltaTime * -10000, Vector3.up) * cameraFacing;
    	runCameraPitch += y * 100;
    	if(runCameraPitch < -17f)
    		runCameraPitch = -17f;
    	if(runCameraPitch > 55f)
    		runCameraPitch = 55f;

        // In the tutorial, any non-zero drag reports progress to the tutorial controller.
        if(golfController.isTutorial)
        {
            if(x != 0 || y != 0)
            {
                golfController.tutorialController.RotatingRunning();
            }
        }
    }

    /// <summary>
    /// The offset length has a dead zone of 0.02 screen widths and reaches full speed at 0.07. For
    /// example, a magnitude of 0.045 gives (0.045 - 0.02) / 0.05 = 0.5 of the maximum run speed.
    /// Below the dead zone, currentSpeed keeps its previous value.
    /// </summary>
    public void Handle3PVStick(float x, float y, Vector2 touchPos)
    {
        float mag = Mathf.Sqrt(x * x + y* y);
    	Vector3 nv;
        float t0 = .02f;
        float t1 = 0.05f;

        if(mag > t0)
        {            
            currentSpeed = Mathf.Clamp((mag-t0) / t1, 0f, 1f) * GetMaxRunSpeed();

			if(speedBoost)
				currentSpeed *= 3f;

            // Past full deflection, the anchor is pulled toward the finger by the excess. On a
            // 1000-pixel screen, a magnitude of 0.1 moves the anchor 30 pixels, leaving it 70
            // pixels from the finger.
            if(mag - t0 > t1)
            {
                Vector2 m = new Vector2(x, y);
                mouseDownPos -= (m.normalized * (mag-t0-t1)) * (float)Screen.width;
            }
        }

        if(vStick)
        {
        	vStick.transform.position = mouseDownPos;
            if(stick)
            {
        	   stick.transform.position = touchPos;
            }
        }

        Vector3 c = Vector3.zero;
        // c is cameraFacing turned 90 degrees in the horizontal plane: a facing of (0,0,1) gives c
        // = (1,0,0). Because the offsets are anchor minus finger, dragging up gives a negative y
        // and so moves the character forward.
        c.x = cameraFacing.z;
        c.z = -cameraFacing.x;

	    nv = c*-x  + cameraFacing*-y;
        // Only the direction comes from the offsets; the length is always currentSpeed.
        velocity = nv.normalized * currentSpeed;
        if(currentSpeed > 0f)
            currentHeading = velocity.normalized;

        if(golfController.isTutorial && mag != 0f)
        {
            golfController.tutorialController.Running();
        }
    }
    
    /// <summary>
    /// Both stick images snap back to the current anchor position.
    /// </summary>
    void ResetvStick(Vector2 origin)
    {
    	vStick.transform.position = mouseDownPos;
        stick.transform.position = mouseDownPos;
    }
	
	/// <summary>
	/// Splits the frame into five substeps. Each one decays the knockback, moves by velocity plus
	/// 2.5 times the knockback, and casts a ray from the waist along velocity. When the nearest hit
	/// is closer than 5 units, the character is pushed back along the hit normal's horizontal part
	/// by the missing distance; a wall 3 units away pushes it back 2 units.
	/// </summary>
	public void Update3PLocomotion()
	{
        float steps = 5;
		float interval = Time.deltaTime / steps;
		for( ; steps > 0; steps--)
		{
            UpdateKnockBack(interval);

            transform.position += (velocity + knockBackForce * 2.5f)* interval;
            transform.forward = currentHeading;
            Vector3 waistPos = transform.position + Vector3.up * waistHeight;

            Ray ray = new Ray(waistPos, velocity.normalized);
            RaycastHit hit = GetClosestCollision(ray);
            Vector3 diff = hit.point - waistPos;
            if(diff.magnitude < 5f)
            {
                float dist = 5f - diff.magnitude;
                Vector3 forward = hit.normal;
                forward.y = 0f;
                transform.position += forward * dist;
            }
		}
	}

    /// <summary>
    /// Makes sure a bot moves at least 80 units per second along its heading, and keeps
    /// currentSpeed equal to the speed of velocity.
    /// </summary>
    public void InitBot()
    {
        if(velocity.magnitude < 80f)
        {
            velocity = currentHeading * 80f;
        }
        currentSpeed = velocity.magnitude;
    }

    /// <summary>
    /// A bot always moves at 80 units per second along the given heading.
    /// </summary>
    public void SetBotHeading(Vector3 heading)
    {
        currentHeading = heading.normalized;
        velocity = currentHeading * 80f;
    }

    /// <summary>
    /// Bot version of the substep movement, followed by the jump and animation updates. Here the
    /// knockback is added into velocity on every substep instead of being added only to the move.
    /// </summary>
    public void UpdateBotLocomotion()
    {
        float steps = 5;
		float interval = Time.deltaTime / steps;

        Debug.DrawRay(transform.position, currentHeading, Color.red);
		for( ; steps > 0; steps--)
		{
            UpdateKnockBack(interval);

            velocity += knockBackForce;
            transform.position += velocity * interval;
            transform.forward = currentHeading;
            Vector3 waistPos = transform.position + Vector3.up * waistHeight;

            Ray ray = new Ray(waistPos, velocity.normalized);
            RaycastHit hit = GetClosestCollision(ray);
            Vector3 diff = hit.point - waistPos;
            if(diff.magnitude < 5f)
            {
                float dist = 5f - diff.magnitude;
                Vector3 forward = hit.normal;
                forward.y = 0f;
                transform.position += forward * dist;
            }
		}

        UpdateJump();
		UpdateRunIdleAnims();
    }

    /// <summary>
    /// Within 20 units of the ball, the bot stops and asks for golf mode.
    /// </summary>
    public void CheckHasBotReachedBall()
    {
        if(ReachedWaypoint(transform.position, ballPosition, 20f))
        {
            currentSpeed = 0f;
            velocity = Vector3.zero;
            EventManager.SendRequestEnterGameMode(gamePlayer, NinjaGameMode.Golf);
        }
    }


    /// <summary>
    /// Refills health only if it is used up, then aims the first heading at the chosen destination.
    /// It starts the run animation, registers with runningController and records the camera height.
    /// The stick and speed are cleared so no earlier input carries over. Maximum health here is
    /// computed from the weapon stats present before SetWeaponStats runs at the end.
    /// </summary>
    public void StartRunning(Vector3 ballPos)
    {
        Setup();

        if(currentHealth <= 0)
        {
            currentHealth = GetMaxHealth();
        }
        healthController.SetHealth(currentHealth, GetMaxHealth());

        this.ballPosition = ballPos;
        if(isDebug) ballPosition.z = 3000f;


        GetNextAutoWaypoint();

        Vector3 dir = currentDestination - transform.position;
        currentHeading = dir.normalized;

        started = true;
        BeginRunState();
        runningController.SetRunNinja(this);
        
        cameraY = transform.position.y;

        vStickID = -1;
        currentSpeed = 0f;
        velocity = Vector3.zero;

        SetWeaponStats();
    }

    /// <summary>
    /// Uses the current inventory weapon's base stats, then adds 0.01 to damage and speed for each
    /// level above 1 found in the instance's custom data. For example, Level 6 adds 0.05 to each.
    /// Without instance or custom data, the level stays 1.
    /// </summary>
    public void SetWeaponStats()
	{
		currentWeaponStats = EquipmentDefs.GetWeaponStats(DataStore.LocalPlayerData.Inventory.CurrentWeapon.CatalogData, 0);

		// Level up
		int lvl = 1;
		if(DataStore.LocalPlayerData.Inventory.CurrentWeapon.InstanceData != null && DataStore.LocalPlayerData.Inventory.CurrentWeapon.InstanceData.CustomData != null)
			lvl = Convert.ToInt32(DataStore.LocalPlayerData.Inventory.CurrentWeapon.InstanceData.CustomData["Level"]);
		
		currentWeaponStats.damage += ((lvl-1) * 0.01f);
		currentWeaponStats.speed += ((lvl-1) * 0.01f);
    }

    /// <summary>
    /// The threshold is inclusive: a distance equal to thresh counts as reached.
    /// </summary>
    public bool ReachedWaypoint(Vector3 pos, Vector3 dest, float thresh)
    {
        return (pos - dest).magnitude <= thresh;
    }

    float DistanceFrom(Vector3 p)
    {
        return (transform.position - p).magnitude;
    }

    /// <summary>
    /// Only the local player ends its own run this way, and only with no aggro enemies left and
    /// within 20 units of the ball.
    /// </summary>
    void UpdateRunStage()
    {
        if(isLocalPlayer) 
            if(aggroCount <= 0)
                if(ReachedWaypoint(transform.position, ballPosition, 20f))
                {
                    EventManager.SendRequestEnterGameMode(gamePlayer, NinjaGameMode.Golf);
                }


    }


    void BeginRunState()
    {
        startedAnims = true;
        CrossFadeToNewAnim(AnimState.RUN, 0.1f);
    }
    

    /// <summary>
    /// Caches the animator, the renderer and the renderer's current material. FlashHit, OnDisable
    /// and the animation calls depend on these being set.
    /// </summary>
    void Setup()
    {
        gameController = FindObjectOfType<GameController>();
        animController = ninjaModel.GetComponentInChildren<Animator>();
        modelRenderer = ninjaModel.GetComponentInChildren<SkinnedMeshRenderer>();
        originalMat = modelRenderer.material;

    }


    /// <summary>
    /// Resolves the owning player and whether it is local before any Update can use them. It also
    /// sets starting health from the weapon stats, finds the child named "Stick" under vStick, and
    /// attaches the current weapon model to the golf controller's socket.
    /// </summary>
    void Start()
    {
        gamePlayer = this.GetGamePlayer();
        isLocalPlayer = this.IsLocalPlayer();

        SetWeaponStats();

        currentHealth = GetMaxHealth();

        effectController = GetComponent<RunNinjaEffectController>();

		stick = GeneralFunctions.SearchHierarchy(vStick.transform, "Stick").gameObject;

        weaponSocket = gamePlayer.GolfController.weaponSocket.transform;
        SwapWeapon(DataStore.LocalPlayerData.Inventory.CurrentWeapon.CatalogData);


    }

    /// <summary>
    /// Adds 1, the passive modifiers and the weapon health times the base, with the last part
    /// truncated to an integer.
    /// </summary>
    public int GetMaxHealth()
    {
        return 1 + golfController.GetPassiveHealthModifiers() + (int)(currentWeaponStats.health * EquipmentDefs.healthBase);
    }

    /// <summary>
    /// The speed stat raises the minimum in steps of speedInc, and the terrain modifier then scales
    /// the result.
    /// </summary>
    public float GetMaxRunSpeed()
    {
        return (EquipmentDefs.speedMin + currentWeaponStats.speed * EquipmentDefs.speedInc) * terrainSpeedModifier;
    }

 

    /// <summary>
    /// Keeps the visible model on the moving root, but only in running mode.
    /// </summary>
    void LateUpdate()
    {
        if(gamePlayer.GameMode != NinjaGameMode.Running)
            return;

		ninjaModel.position = this.transform.position;
		ninjaModel.rotation = this.transform.rotation;
	}

    /// <summary>
    /// Only a living local player queues input. A held mouse button enqueues a move event every
    /// frame, including the frame of the press after its down event. Later steps run for all
    /// players: moving terrain carries the character, overhead hammers can kill it, and the ball
    /// position is refreshed.
    /// </summary>
    void Update() 
    {
        if(!started)
            return;
        if(gamePlayer.GameMode != NinjaGameMode.Running || gamePlayer.IsGameOver)
            return;

	    bool localCanControl = isLocalPlayer;
		
	    if( (!isDead) & localCanControl)
        {
            // The pointer is stored as a fraction of the screen; Update3PActionControls multiplies
            // it back out.
            Vector3 mp = new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, Input.mousePosition.z);

        	if(Input.GetKeyDown(KeyCode.LeftArrow))
        	{
        		inputEvents.Enqueue( RunnerCommand.CreateFromInputData(InputData.CreateKeyEvent(InputType.KeyDown, KeyCode.LeftArrow)));
            }	

          	if(Input.GetKeyDown(KeyCode.RightArrow))
        	{
        		inputEvents.Enqueue(RunnerCommand.CreateFromInputData(InputData.CreateKeyEvent(InputType.KeyDown, KeyCode.RightArrow)));
            }	

          	if(Input.GetKeyDown(KeyCode.DownArrow))
        	{
        		inputEvents.Enqueue(RunnerCommand.CreateFromInputData(InputData.CreateKeyEvent(InputType.KeyDown, KeyCode.DownArrow)));
            }	

          	if(Input.GetKeyDown(KeyCode.D))
        	{
        		inputEvents.Enqueue(RunnerCommand.CreateFromInputData(InputData.CreateKeyEvent(InputType.KeyDown, KeyCode.D)));
            }	

        	if(Input.GetMouseButtonDown(0))
        	{        	
        		inputEvents.Enqueue(RunnerCommand.CreateFromInputData(InputData.CreateMouseEvent(InputType.MouseDown, mp)));
            }	

        	if(Input.GetMouseButtonUp(0))
        	{        		
        		inputEvents.Enqueue(RunnerCommand.CreateFromInputData(InputData.CreateMouseEvent(InputType.MouseUp, mp)));
            }	

        	if(Input.GetMouseButton(0))
        	{        		
        		inputEvents.Enqueue(RunnerCommand.CreateFromInputData(InputData.CreateMouseEvent(InputType.MouseMove, mp)));
            }

        	if(Input.GetKeyDown(KeyCode.Space))
        	{
        		inputEvents.Enqueue(RunnerCommand.CreateFromInputData(InputData.CreateKeyEvent(InputType.KeyDown, KeyCode.Space)));
            }	        
        }
		
		if(localCanControl)
		{
			Update3PActionControls();
		}
        UpdateRunStage();

        Vector3 raypos = transform.position;
        raypos.y += 5f;
        RaycastHit hit;

        // While grounded on a MovingTerrainController, the character is carried by its speed along
        // its direction, reversed when Forward is false.
        if(Physics.Raycast(raypos, Vector3.down, out hit))
        {
            if(!isJumping)
            {
                MovingTerrainController movingTermain = hit.collider.GetComponent<MovingTerrainController>();
                if(movingTermain)
                {
                    Vector3 pos = transform.position;
                    if(movingTermain.Forward)
                    {
                        pos += movingTermain.speed * movingTermain.direction * Time.deltaTime;
                    }
                    else
                    {
                        pos += movingTermain.speed * (movingTermain.direction * -1) * Time.deltaTime;
                    }
                    transform.position = pos;
                }
            }
        }
        CheckOverheadObstacles();

        ballPosition = golfController.ballRef.transform.position;
    }

    /// <summary>
    /// Returns the direction to the closest enemy when it is within 120 units and within about 45
    /// degrees of the current heading (a dot product above 0.707); otherwise it returns the current
    /// heading. An enemy position of Vector3.zero is treated as no enemy.
    /// </summary>
    Vector3 AimAssist()
    {
        Vector3 epos = runningController.GetClosestEnemyPos(transform.position);
        if(epos == Vector3.zero)
            return currentHeading;

        Vector3 diff = epos - transform.position;
        if(diff.magnitude < 120f)
        {
            diff.y = 0f;
            if(Vector3.Dot(diff.normalized, currentHeading) > 0.707)
            {
                return diff.normalized;
            }
        }

        return currentHeading;
    }

    /// <summary>
    /// Every trigger contact is passed to runningController to resolve.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        runningController.HitObject(col);
    }


    /// <summary>
    /// Near the end of an attack, at 0.1 seconds left, a queued combo fires the next swing, which
    /// restarts the timer at 0.5. For example, a second press 0.2 seconds into a swing is queued
    /// and fires about 0.4 seconds in. Without a queued swing, the attack ends at zero and the
    /// animation returns to run or idle.
    /// </summary>
    public void UpdateAttacking()
    {
        if(readyToAttackTimer > 0f)
        {
            readyToAttackTimer -= Time.deltaTime;
            attackBoost -= attackDecel * Time.deltaTime;
            if(readyToAttackTimer <= 0.1 && queueComboAttack)
            {
                queueComboAttack = false;
                PlayAttack();
                return;
            }
            if(readyToAttackTimer <= 0f)
            {
                isAttacking = false;
                DefaultBackToRun();
            }
        }
        else
        {
            attackBoost = 0f;
        }

    }

    /// <summary>
    /// Plays the swing for the current index, passes that same index to the effect controller, then
    /// advances it and wraps to 0 after the sixth swing.
    /// </summary>
    void PlayComboAttack()
    {
        RunNinjaEffectController effectController = GetComponent<RunNinjaEffectController>();
        switch(currentCombo)
        {
            case 0:
                SetAnimState(AnimState.COMBO1, 0.01f);
                break;
            case 1:
                SetAnimState(AnimState.COMBO2, 0.01f);
                break;
            case 2:
                SetAnimState(AnimState.COMBO3, 0.01f);
                break;
            case 3:
                SetAnimState(AnimState.COMBO4, 0.01f);
                break;
            case 4:
                SetAnimState(AnimState.COMBO5, 0.01f);
                break;
            case 5:
                SetAnimState(AnimState.COMBO6, 0.01f);
                break;


        }
        effectController.PlayerNinjaAttackCombo(currentCombo);

        currentCombo ++;
        if(currentCombo > 5)
            currentCombo = 0;

    }

    /// <summary>
    /// Attacks are blocked during knockback and cancel a slide. In multiplayer, the heading sent is
    /// the one DoAttack has just set from aim assist.
    /// </summary>
    public void PlayAttack()
    {
		if(IsInKnockback())
			return;

        slideTimer = 0f;

        DoAttack(AimAssist());

      	if(isLocalPlayer && CommandLineArgs.IsMultiplayer)
        {
			NetworkPlayer.LocalNetworkPlayer.CallCmdAttack(currentHeading);
		}
    }

    /// <summary>
    /// The swing starts at once when less than 0.1 seconds of the previous one is left; otherwise a
    /// single follow-up is queued, so repeated presses collapse into one.
    /// </summary>
    void DoAttack(Vector3 heading)
    {
        currentHeading = heading;
        if(readyToAttackTimer <= 0.1)
		{
            PlayComboAttack();

			isAttacking = true;
            readyToAttackTimer = 0.5f;

            if(GetComponent<NinjaSoundController>())
            {
                GetComponent<NinjaSoundController>().PlayAttack();
            }
        }
        else
        {
            queueComboAttack = true;
        }
    }

    /// <summary>
    /// Remote attacks use the received heading directly, without aim assist.
    /// </summary>
    public void RemotePlayerAttack(Vector3 heading)
    {
        DoAttack(heading);
    }

    public void Throw()
    {
        
    }


    public bool IsDead()
    {
        return isDead;
    }

    public float DealDamage()
    {
        return currentWeaponStats.damage * EquipmentDefs.damageBase;
    }

    /// <summary>
    /// Does nothing if health is already at or below zero or the character is invulnerable. A hit
    /// flashes the model, shakes the camera and cancels any attack, including a queued combo. It
    /// then either kills the character or knocks it away from the source: KnockBack negates the
    /// direction toward the source.
    /// </summary>
    public void TakeDamage(int damage, Vector3 sourcePos)
    {
        if(currentHealth <= 0 || invulnerable)
            return;

        currentHealth -= damage;
        healthController.Damage(currentHealth);
        StartCoroutine(Camera.main.GetComponent<GolfCameraBehaviour>().Shake(0.25f, 5f, true));
        FlashHit();

        readyToAttackTimer = 0f;
        isAttacking = false;
        queueComboAttack = false;

        if(currentHealth <= 0)
        {
            Die();
        }
        else
        {
            KnockBack(sourcePos - transform.position);
        }
    }

    /// <summary>
    /// Guarded so that it runs only once per life. The DEATH state also locks all later animation
    /// changes. For the local player, death adds a stroke and updates the status bar. Golf mode is
    /// requested one second later.
    /// </summary>
    public void Die()
    {
        if(isDead)
            return;

        isDead = true;

        SetAnimState(AnimState.DEATH, 0.01f);

        aggroCount = 0;

        if(GetComponent<NinjaSoundController>())
        {
           GetComponent<NinjaSoundController>().PlayDie();
        }

        if(isLocalPlayer)
        {
            gamePlayer.GameStats.IncStrokes();
            GameStatusBarController statusController = FindObjectOfType<GameStatusBarController>();
            if(statusController)
            {
                statusController.UpdatePlayerStrokes(gamePlayer.GetPlayerNumber(), gamePlayer.GameStats.Strokes);
            }
        }

        golfController.OnPlayerDeath();

        SafeInvoke.Invoke(this, ReturnToGolf, 1f);
    }

    void ReturnToGolf()
    {
        EventManager.SendRequestEnterGameMode(gamePlayer, NinjaGameMode.Golf);
    }

    /// <summary>
    /// A slide also counts as attacking.
    /// </summary>
    public bool IsAttacking()
    {
        return isAttacking || IsSliding();
    }

    public bool IsSliding()
    {
        return slideTimer > 0f;
    }

    public bool IsJumping()
    {
        return isJumping;
    }

    /// <summary>
    /// Leaves the animation alone while jumping, attacking or sliding, and otherwise picks run or
    /// idle from currentSpeed.
    /// </summary>
    public void DefaultBackToRun()
    {
        if(!isJumping && readyToAttackTimer <= 0f && !IsSliding())
        {
	        if(currentSpeed > 0)
		        SetAnimState(AnimState.RUN, 0.1f);
	        else
		        SetAnimState(AnimState.IDLE, 0.1f);
        }
    }

	bool doubleJumpTaken;
    /// <summary>
    /// A second jump in the air plays a roll, and doubleJumpTaken then blocks further jumps until
    /// landing clears it. Both jumps set the vertical velocity to jumpForce, so the double jump
    /// starts a fresh climb.
    /// </summary>
    public void Jump()
    {
		if(isJumping && doubleJumpTaken)
			return;

        slideTimer = 0f;

        if(!isJumping)
        {                
            SetCameraY(transform.position.y);            
            SetAnimState(AnimState.JUMP_START, 0.01f);
        }
        else
        {
            SetAnimState(AnimState.ROLL, 0.01f);
			doubleJumpTaken = true;
        }
        isJumping = true;

        jumpHeight = 0f;
        jumpVelocity.y = jumpForce;

        if(GetComponent<NinjaSoundController>())
        {
            GetComponent<NinjaSoundController>().PlayJump();
        }

		if(effectController)
		{
			effectController.PlayNinjaJumpEffect();
		}
		
	    if(isLocalPlayer && CommandLineArgs.IsMultiplayer)
        {
			NetworkPlayer.LocalNetworkPlayer.CallCmdJump();
		}
    }

    public Vector3 GetWaistPosition()
    {
        return transform.position + Vector3.up * waistHeight;
    }

    float cameraSpeed;
    /// <summary>
    /// Moves cameraY toward p by at most 80 units per second and snaps to p once within one step.
    /// For example, at a 0.02-second frame the step is 1.6, so a gap of 10 closes by 1.6.
    /// cameraSpeed builds up while catching up and resets on the snap.
    /// </summary>
    void SetCameraY(float p)
    {
        float diff = cameraY - p;
        float speed = 80f * Time.deltaTime;

        if(diff > speed)
        {
            cameraY -= speed;
            cameraSpeed += Time.deltaTime * 30f;

        }
        else if(diff < -speed)
        {
            cameraY += speed;
            cameraSpeed += Time.deltaTime * 30f;
        }
        else
        {
            cameraY = p;
            cameraSpeed = 0f;
        }
    }

    public Vector3 GetCameraRotationForRunner()
    {
        return cameraFacing;
    }
    /// <summary>
    /// Eases the camera facing toward the character's forward at 0.8 times deltaTime per frame,
    /// renormalizing to keep a unit vector.
    /// </summary>
    public void UpdateCameraFollow()
    {
        cameraFacing = Vector3.Lerp(cameraFacing, transform.forward, Time.deltaTime * 0.8f).normalized;
        
    }

    /// <summary>
    /// Drops the vertical part so the facing stays horizontal.
    /// </summary>
    public void SetCameraFacing(Vector3 v)
    {
        v.y = 0f;
        cameraFacing = v.normalized;
    }

    public float GetCameraPitch()
    {
        return runCameraPitch;
    }
    
    /// <summary>
    /// While jumping, the camera height is held still; otherwise it eases toward the ground height.
    /// This call changes cameraY as a side effect.
    /// </summary>
    public Vector3 GetCameraPositionForRunner()
    {
        Vector3 pos = transform.position;
        if(isJumping)
        {
            pos.y= cameraY;
        }
        else
        {
            SetCameraY(pos.y);
            pos.y = cameraY;
        }

        return pos;
    }

    /// <summary>
    /// In the air, gravity is applied each frame, and sliding adds six times more, seven times in
    /// all. The position moves by the whole jumpVelocity, so a mushroom's horizontal push carries
    /// through. The JUMP animation starts once upward speed falls below 20% of jumpForce.
    /// </summary>
    public void UpdateJump()
    {
        if(isJumping)
        {
            jumpVelocity.y -= gravity * Time.deltaTime;

            if(IsSliding())
                jumpVelocity.y -= gravity * 6f * Time.deltaTime;
                

            Vector3 npos = transform.position + jumpVelocity * Time.deltaTime;
            
            jumpHeight += jumpVelocity.y * Time.deltaTime;

            if(jumpVelocity.y < jumpForce * 0.2f && animState == AnimState.JUMP_START)
            {
                SetAnimState(AnimState.JUMP, 0.5f);
            }
            // The ground ray starts slightly above the waist, so ground the feet have sunk into is
            // still found.
            Ray ray = new Ray(transform.position + Vector3.up * waistHeight * 1.1f, -Vector3.up);
            RaycastHit hit = GetClosestCollision(ray);

            // The character lands when falling and within one frame's travel of the ground, or
            // when the ground is above the next position. For example, falling at 100 with a
            // 0.02-second frame, a gap of 2 units lands it.
            if(hit.collider && (((npos.y - hit.point.y < jumpVelocity.magnitude * Time.deltaTime) && jumpVelocity.y < 0) || (hit.point.y > npos.y)))
            {
                Debug.Log("Landed");
                npos = hit.point;

                jumpVelocity = Vector3.zero;
                isJumping = false;
                doubleJumpTaken = false;
                if(!IsSliding())
                    DefaultBackToRun();				

				if(effectController)
				{
					effectController.PlayNinjaLandEffect();
				}

                // The landing terrain can kill the character when out of bounds or relaunch it off
                // a mushroom, and it always sets the speed modifier.
                GolfTerrain terrain = hit.transform.gameObject.GetComponent<GolfTerrain>();
                if(terrain)
                { 
                    if(terrain.IsOB()) //Out of Bounds
                    {
						Die();
                    }
                    else if(terrain.terrainType == GolfTerrain.TerrainType.MUSHROOM)
                    {
                        MushroomLaunch(terrain);
                    }
                    terrainSpeedModifier = terrain.GetTerrainSpeedModifier();
                }
                else
                    terrainSpeedModifier = 1f;
            }
            if(hit.point.y > npos.y)
            {
                Debug.Log("Above!!");
            }
            transform.position = npos;
        }
        else
        {
            // On the ground, the character starts falling with zero vertical speed when it is more
            // than 0.5 units above the ground, or the slope is steeper than about 45 degrees.
            // Otherwise it snaps to ground up to 25 units above the feet.
            Ray ray = new Ray(transform.position + Vector3.up * 10f, -Vector3.up);
            RaycastHit hit = GetClosestCollision(ray);
            float dif = transform.position.y - hit.point.y;
            float upAgreement = Vector3.Dot(Vector3.up, hit.normal);
            if(dif > 0.5f || upAgreement < 0.707f)
            {
                isJumping = true;
                jumpVelocity.y = 0f;
            }
            else if(dif > -waistHeight * 5)
            {
                transform.position = hit.point;
                
                GolfTerrain terrain = hit.transform.gameObject.GetComponent<GolfTerrain>();
                if(terrain)
                {
                    if(terrain.IsOB())
                    {
						Die();
                    }
                    terrainSpeedModifier = terrain.GetTerrainSpeedModifier();
                }
                else
                    terrainSpeedModifier = 1f;
            }
        }
    }

    /// <summary>
    /// Collects up to 10 hits and returns the nearest one. With no hits, it returns a default
    /// RaycastHit with a null collider and a zero point, which UpdateJump checks for through
    /// hit.collider.
    /// </summary>
    RaycastHit GetClosestCollision(Ray r)
    {
        RaycastHit[] hits = new RaycastHit[10];

        int hitCount = Physics.RaycastNonAlloc(r, hits);
        int minIndex = 0;
        if(hitCount > 0)
        {
            float minDist = hits[0].distance;

            for(int i=1; i<hitCount; i++)
            {
                if(hits[i].distance < minDist)
                {
                    minIndex = i;
                    minDist = hits[i].distance;
                    
                }
            }

        }
        return hits[minIndex];
    }

    public float GetYVelocity()
    {
        return jumpVelocity.y;
    }




    /// <summary>
    /// Crossfades only when the state changes. Entering KNOCKBACK clears effects even when that
    /// state is requested again.
    /// </summary>
    void SetAnimState(AnimState s, float b = 0.01f)
    {
        if(animState == AnimState.DEATH)
            return;
            
        if(animState != s)
        {
            animState = s;
            CrossFadeToNewAnim(s, b);
        }

        if(s == AnimState.KNOCKBACK)
        {
            effectController.ClearEffects();
        }

        Debug.Log("New state " + animState);
    }

    /// <summary>
    /// Runs only in running mode, and fetches the animator if it is not cached yet. A slide always
    /// blends over 0.1 seconds, whatever is passed.
    /// </summary>
    void CrossFadeToNewAnim(AnimState s, float blend)
    {
		if(gamePlayer.GameMode != NinjaGameMode.Running)
			return;
		
		if(animController == null)
			animController = ninjaModel.GetComponentInChildren<Animator>();
		
		switch(s)
        {
			case AnimState.RUN :
			    animController.CrossFade("Run", blend);			    
				break;
			case AnimState.JUMP :
			    animController.CrossFade("Jump", blend);
				break;
			case AnimState.SLIDE :
                blend = 0.1f;
			    animController.CrossFade("Slide", blend);
				break;
			case AnimState.MOVE_LEFT :
				animController.CrossFade("MoveLeft", blend);
				break;
			case AnimState.ATTACK_LEFT :
                animController.CrossFade("AttackLeft", blend);
				break;
			case AnimState.MOVE_RIGHT :
			    animController.CrossFade("MoveRight", blend);
				break;
			case AnimState.ATTACK_RIGHT :
			    animController.CrossFade("AttackRight", blend);
				break;
			case AnimState.DEATH :
    		    animController.CrossFade("Death", blend);
				break;
			case AnimState.IDLE :
    		    animController.CrossFade("Idle", blend);
				break;
			case AnimState.JUMP_START :
    		    animController.CrossFade("JumpStart", blend);
				break;
			case AnimState.ROLL :
    		    animController.CrossFade("Roll", blend);
				break;
			case AnimState.KNOCKBACK :
    		    animController.CrossFade("KnockBack", blend);
				break;
			case AnimState.ATTACK_START :
    		    animController.CrossFade("AttackStart", blend);
				break;
			case AnimState.ATTACK_SWING :
    		    animController.CrossFade("AttackSwing", blend);
				break;
			case AnimState.ATTACK_FOLLOW :
    		    animController.CrossFade("AttackFollow", blend);
				break;
			case AnimState.GROUND_ATTACK :
    		    animController.CrossFade("GroundAttack", blend);
				break;
			case AnimState.STUMBLE :
    		    animController.CrossFade("Stumble", blend);
				break;
			case AnimState.COMBO1 :
    		    animController.CrossFade("CutCombo1", blend);
				break;
			case AnimState.COMBO2 :
    		    animController.CrossFade("CutCombo2", blend);
				break;
			case AnimState.COMBO3 :
    		    animController.CrossFade("CutCombo3", blend);
				break;
			case AnimState.COMBO4 :
    		    animController.CrossFade("CutCombo4", blend);
				break;
			case AnimState.COMBO5 :
    		    animController.CrossFade("CutCombo5", blend);
				break;
			case AnimState.COMBO6 :
    		    animController.CrossFade("CutCombo6", blend);
				break;
		}
    }

    /// <summary>
    /// A new knockback starts only when the current one is below 10. It sets a push of 100 units
    /// opposite the given direction, ignoring its vertical part.
    /// </summary>
    public void KnockBack(Vector3 dir)
    {
        if(knockBackForce.magnitude < 10f)
        {
            dir.y = 0f;
            knockBackForce = dir.normalized * -100f;
            SetAnimState(AnimState.KNOCKBACK, 0.01f);
        }
    }

    /// <summary>
    /// A knockback of 100 decays by 250 per second and is cleared once it falls below 60, so it
    /// lasts about 0.16 seconds before returning to run or idle.
    /// </summary>
    void UpdateKnockBack(float step)
    {
        if(knockBackForce.magnitude < 60f)
            return;

        knockBackForce -= knockBackForce.normalized * 250f * step;
        if(knockBackForce.magnitude < 60f)
        {
            knockBackForce = Vector3.zero;
            DefaultBackToRun();
        }
    }

    /// <summary>
    /// Any remaining knockback, however small, counts.
    /// </summary>
    public bool IsInKnockback()
    {
        return knockBackForce.magnitude > 0;
    }

	/// <summary>
	/// Puts the arrow at the character and turns it to face the ball.
	/// </summary>
	void UpdateArrowToBall()
	{
		Vector3 pos = transform.position;

        if(arrowToBall)
        {
		    arrowToBall.transform.position = pos;
		    arrowToBall.transform.LookAt(ballPosition);
        }
	}

    public void Footstep()
    {
        if(GetComponent<NinjaSoundController>())
        {
            GetComponent<NinjaSoundController>().PlayFootstep();
        }
		
        if(effectController)
        {
			effectController.PlayNinjaRunEffect();
		}
    }
    
    public void NinjaLand()
    {
		if(effectController)
		{
			effectController.PlayNinjaLandEffect();
		}
    }

    public void ActivateInvulnerable()
    {
        invulnerable = true;
    }

    public void DeactivateInvulnerable()
    {
        invulnerable = false;
    }


    public void ActivateSpeedBoost()
    {
		speedBoost = true;
    }

    public void DeactivateSpeedBoost()
    {
		speedBoost = false;
    }

    

    /// <summary>
    /// Fixed jump values. The peak height is jumpForce squared over twice gravity: 200 squared over
    /// 300 gives about 133 units here, against 100 squared over 600, about 8.3 units, after
    /// DeactivateLunarLeaps.
    /// </summary>
    public void ActivateLunarLeaps()
    {
        jumpForce = 200;
        gravity = 150;
    }

    public void DeactivateLunarLeaps()
    {
        jumpForce = 100;
        gravity = 300;
    }

    /// <summary>
    /// Adds one point, never above the maximum.
    /// </summary>
    public void Heal()
    {
        if(currentHealth < GetMaxHealth())
        {
            currentHealth += 1;
            healthController.Heal(currentHealth);
        }
    }

    /// <summary>
    /// Shows redMat for 0.1 seconds, then FlashHitEnd restores the saved material.
    /// </summary>
    private void FlashHit()
    {
		modelRenderer.material = redMat;
        StartCoroutine(FlashHitEnd());
    }

    private IEnumerator FlashHitEnd()
    {
        yield return new WaitForSeconds(0.1f);
        modelRenderer.material = originalMat;
    }

    public void AddAggroEnemy(GameObject enemy, PointerController.EnemyType type)
    {
        aggroCount ++;
        pointerController.AddEnemyPointer(enemy, type);
    }

    public void RemoveAggroEnemy(GameObject enemy)
    {
        aggroCount --;
        pointerController.RemoveEnemyPointer(enemy);
    }

	public Material redMat;

    /// <summary>
    /// Lowers the alpha of both images by 1 per second until the outer image reaches zero, about
    /// one second from full opacity. FadeInvStick reverses this up to 1.
    /// </summary>
    IEnumerator FadeOutvStick()
    {
        float fadeSpeed = 1f;
        Image vStickImage = vStick.GetComponent<Image>();
        Vector4 vStickColours = vStickImage.color;

        Image stickImage = stick.GetComponent<Image>();
        Vector4 stickColours = stickImage.color;

        while(vStickColours.w > 0)
        {
            vStickColours.w -= fadeSpeed * Time.deltaTime;
            vStickImage.color = vStickColours;

            stickColours.w -= fadeSpeed * Time.deltaTime;
            stickImage.color = stickColours;

            Debug.Log(vStickColours);
            yield return null;
        }
    }

    IEnumerator FadeInvStick()
    {
        float fadeSpeed = 1f;
        Image vStickImage = vStick.GetComponent<Image>();
        Vector4 vStickColours = vStickImage.color;

        Image stickImage = stick.GetComponent<Image>();
        Vector4 stickColours = stickImage.color;

        while(vStickColours.w < 1)
        {
            vStickColours.w += fadeSpeed * Time.deltaTime;
            vStickImage.color = vStickColours;

            stickColours.w += fadeSpeed * Time.deltaTime;
            stickImage.color = stickColours;

            Debug.Log(vStickColours);
            yield return null;
        }
    }

    /// <summary>
    /// Replaces the whole jump velocity with 200 along the mushroom's forward, and marks the
    /// character airborne so UpdateJump moves it.
    /// </summary>
    void MushroomLaunch(GolfTerrain mushroom)
    {
        Debug.Log(mushroom.gameObject.transform.forward);
        jumpVelocity = 200f * mushroom.gameObject.transform.forward;
        isJumping = true;

        mushroom.NinjaLandOnMushroom();
    }

    /// <summary>
    /// Casts 5 units upward from 7 units above the feet; a hit on anything under a HammerController
    /// kills the character.
    /// </summary>
    void CheckOverheadObstacles()
    {
        Vector3 pos = transform.position;
        pos.y += 7f;
        Vector3 posUp = pos + (Vector3.up * 5f);
        Debug.DrawLine(pos, posUp);
        RaycastHit hit;
        if(Physics.Raycast(pos, Vector3.up, out hit, 5f))
        {
             HammerController h = hit.collider.GetComponentInParent<HammerController>();
            if(h)
            {
                Die();
            }
        }
    }

    /// <summary>
    /// Removes the old model, then loads the prefab from Resources under "WeaponModels/" plus the
    /// item id. It parents the prefab to the socket keeping its local pose, and recomputes the
    /// stats from the inventory's current weapon. Without a socket, it only removes the old model.
    /// </summary>
    public void SwapWeapon(Weapon weapon)
    {
        if(currentWeaponModel)
        {
            GameObject.Destroy(currentWeaponModel);
        }

        if(weaponSocket == null)
            return;

        GameObject newWeapon = Resources.Load<GameObject>("WeaponModels/" + weapon.ItemId);
        currentWeaponModel = GameObject.Instantiate(newWeapon, weaponSocket, false);
        SetWeaponStats();
    }
}
