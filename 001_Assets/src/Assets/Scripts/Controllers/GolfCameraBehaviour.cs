/*
 * Drives the main camera for the local player through the intro flyby, the golf and aerial views,
 * ball flight, running and the victory pose. OnEnterGameMode (raised through EventManager) stores
 * the local player's ball, runner and camera sockets. Update does nothing until a GolfController
 * is known. After that it either runs the scripted flyby, animates a flight between the golf and
 * aerial sockets while currentInput is FLYING, or snaps to the aerial or victory socket chosen by
 * cameraMode. Other code pushes the ball position in through SetBallPosition, and NewShot returns
 * the camera to the golf socket; in golf and running modes a raycast at intervals of FadeCheckTime
 * fades out objects that block the view and fades them back in once they no longer do.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class GolfCameraBehaviour : MonoBehaviour
{
    /// <summary>
    /// Update snaps the camera to the matching socket in AERIAL and VICTORY; GOLF and RUNNING are
    /// the modes in which UpdateFadeCheck raycasts for occluders.
    /// </summary>
    public enum CameraMode
    {
        GOLF,
        AERIAL,
        RUNNING,
        VICTORY,
        OP1,
        OP2,
        OP3
    }

    /// <summary>
    /// Only FLYING and RUNNING change behaviour here: FLYING runs the socket-to-socket flight in
    /// Update, while RUNNING makes both Update and SetBallPosition leave the transform alone.
    /// </summary>
    public enum InputMode
    {
        NONE,
        PANNING,
        ZOOMING,
        PUTTING,
        RUNNING,
        FLYING,
        ROTATE
    }

    GolfController golfController;
    GolfNinjaBehavior golfNinjaBehavior;
    BallBehaviour ball;

    /// <summary>
    /// This is the game object that the camera always looks at.
    /// </summary>
    public GameObject target;
    GameObject golfCameraPos;
    public GameObject aerialCameraPos;
    GameObject runCameraPos;

    /// <summary>
    /// The target who's name projectile flight camera looks at.
    /// </summary>
    GameObject projectileTarget;
    GameObject victoryCameraPos;

    RunningBehavior runNinja;
    float zoomDistance; //min distance to fade camera


    /// <summary>
    /// Set by EndAnimatedFlyby; while it and golfController.FlybyAnimation are both true, Update
    /// calls ProgFlyby every frame until endPos is reached.
    /// </summary>
    bool programaticFlyby;
    //used only for 2D Flyby
    public float progFlybyTime;
    /// <summary>
    /// Units per second, worked out as distance / progFlybyTime so that the move to endPos takes
    /// progFlybyTime seconds.
    /// </summary>
    float flybySpeed;
    public float easeSpeed = 1f;

    public float runCameraZ = 80f;
    public float runCameraY = 30f;
    public float runCameraLookOffset = 17f;
    /// <summary>
    /// Starts true, so while FlybyAnimation is set Update returns at once and the Animator keeps
    /// control; EndAnimatedFlyby or CancelAnimatedFlyby clears it.
    /// </summary>
    bool animatedFlyby = true;
    public bool aerialView { get; private set; }
    private int smoothSampleSize = 5;

    Transform desiredLookAt;
    private float runnerDist;
    /// <summary>
    /// Set by NotifyCameraCut and cleared by ResetLookAt; it decides whether SetBallPosition looks
    /// straight at the ball or eases its aim toward it.
    /// </summary>
    bool cameraHasCut;
    bool cameraRotationOn = true;
    /// <summary>
    /// Aim point that EaseToLookAt moves step by step toward ballPos.
    /// </summary>
    Vector3 currentLookAt;
    List<Vector3> cameraSmoothPosSamples;
    Vector3 ballPos;

    // Golf/aerial view flight, and the end of the programmatic flyby
    Vector3 flyPoint;
    Vector3 flyRotation;
    Vector3 startRot;
    Vector3 endPos;
    Vector3 endRot;
    /// <summary>
    /// Degrees per second applied by ProgFlyby; z is always zero so the flyby never rolls.
    /// </summary>
    Vector3 rotSpeed;


    #region faded tracking
    /// <summary>
    /// Seconds between occlusion checks; it is also handed to Fader.FadeOut as its last argument.
    /// </summary>
    const float FadeCheckTime = 0.2f;
    Fader fader;
    /// <summary>
    /// Every object that FadeFromRayHit started fading; UpdateFadeCheck fades these back in when
    /// they stop blocking, and clears the list outside golf and running modes.
    /// </summary>
    List<GameObject> fadedObjects;
    float fadeTimer;
    #endregion faded tracking



    #region new input
    public InputMode currentInput;
    CameraMode cameraMode;
    public float cameraMovementSpeed;
    int touchCameraID = -1;
    Vector2 touchCameraOrigin;
    int touchTargetID = -1;
    Vector2 touchTargetOrigin;
    bool movingTarget;

    #endregion new input


    [Header("Camera Aim")]
    public GameObject cameraAim;
    public float currentSpeed;


    public bool CameraShake { get; private set; }
    /// <summary>
    /// Fixed length of Shake in seconds, whatever duration is passed in.
    /// </summary>
    float cameraShakeTime = 0.25f;

    /// <summary>
    /// Unsubscribing in OnDisable keeps the static event from calling a disabled camera.
    /// </summary>
    private void OnEnable()
    {
        //Subscribe to player start in order to register our player object.
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }

    private void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }


    // Use this for initialization
    IEnumerator Start()
    {
        // Start runs as a coroutine, so it can wait below for the loading wipe to finish.
        fader = FindObjectOfType<Fader>();
        fadedObjects = new List<GameObject>();

        // Keeps the first local player's controller; break stops the search there.
        foreach (var player in FindObjectOfType<GamePlayerManager>().GamePlayers)
        {
            if (player.GolfController.IsLocalPlayer())
            {
                golfController = player.GolfController;
                break;
            }
        }

        //Updated to the new canvas prefab per PM request. The issue is the method searches the current scene
        //for the image wipe, however the new canvas isn't initiated during the fly by like the old canvas. 
        //this method never found the image wipe to fade out the canvas unless you skip the flyby.
        //Let's find the new canvas and fade it out whenever you need.
        GameObject loadingCanvasRef = GameObject.FindGameObjectWithTag("LoadingCanvas");
        // When no object carries the LoadingCanvas tag, nothing is wiped.
        if (loadingCanvasRef != null)
        {
            ImageWipe imageWipe = loadingCanvasRef.GetComponentInChildren<ImageWipe>();
            yield return StartCoroutine(imageWipe.WipeOut(1f));
        }
    }

    /// <summary>
    /// Sets up the camera based on a game player.
    /// </summary>
    /// <param name="player"></param>
    private void OnEnterGameMode(GamePlayer player)
    {
        // The event fires for every player, and only the local one may take over the camera.
        if (!player.IsLocalPlayer())
            return;

        //Asign where the camera is looking.
        target = player.BallTargetOffset;
        //Set up memebers if they havent' been set already
        golfController = player.GolfController;
        golfNinjaBehavior = player.GolfNinja;
        ball = player.Ball;
        projectileTarget = golfController.target3d;
        runNinja = player.RunningBehavior;

        //Set the looking at point on the ball infront of the camera.
        if (target)
        {
            // Starting the eased aim at the target stops the first EaseToLookAt from swinging in
            // from the world origin.
            currentLookAt = target.transform.position;
        }

        cameraSmoothPosSamples = new List<Vector3>();
        // Fills the buffer with smoothSampleSize copies of the current position, so it never
        // starts out empty.
        for (int i = 0; i < smoothSampleSize; i++)
        {
            cameraSmoothPosSamples.Add(transform.position);
        }

        //Camera locations should all have unique IDs, dont forget.
        //Free look/Golf mode
        golfCameraPos = player.GolfCameraSocket;
        //Victory dance/entering
        victoryCameraPos = player.VictoryCameraSocket;
        //Running
        runCameraPos = player.RunCameraSocket;


        //Set the camera to idle look at the player
        //If its not in the idle position the transition will not play. Sort of a hack, blame it on only having a week to push out an update. 

        //SET IDLE HERE
        UnityEngine.Camera.main.transform.position = golfCameraPos.transform.position;
        UnityEngine.Camera.main.transform.rotation = golfCameraPos.transform.rotation;
    }

    /// <summary>
    /// true switches both input and mode to RUNNING, so fade checks aim at the runner; false only
    /// resets currentInput, and cameraMode stays RUNNING.
    /// </summary>
    public void SetRunningMode(bool b)
    {
        if (b)
        {
            currentInput = InputMode.RUNNING;
            cameraMode = CameraMode.RUNNING;
        }
        else
        {
            currentInput = InputMode.NONE;
        }

    }


    public void SetBallPosition(Vector3 p)
    {
        // Cached for LookAtTarget, MoveTowardsTarget, the golf-mode fade ray and NotifyCameraCut.
        ballPos = p;
        // Follows only when the look target sits under a BallBehaviour.
        if (target && target.GetComponentInParent<BallBehaviour>())
        {
            // Chases the ball only in golf view and not while running, and only while the ball
            // flies or the shot is still finishing.
            if (!aerialView && currentInput != InputMode.RUNNING && target != null)
            {
                if (target.GetComponentInParent<BallBehaviour>().InFlight() || target.GetComponentInParent<BallBehaviour>().waitForEndShot)
                {
                    // After a cut, the camera faces the ball exactly on each call before moving
                    // toward it.
                    if (cameraHasCut)
                        LookAtTarget();
                    MoveTowardsTarget();
                }
            }
            // Before any cut, the aim only drifts toward the ball instead of snapping to it.
            if (target.GetComponentInParent<BallBehaviour>().InFlight() && !cameraHasCut)
            {
                EaseToLookAt();
            }
        }
    }

    public void NotifyCameraCut()
    {
        cameraHasCut = true;
        // Moving the aim point onto the ball keeps later easing from starting at a stale point.
        currentLookAt = ballPos;

    }

    void EaseToLookAt()
    {
        // The factor is tiny: at 60 fps it is 0.05/60 ≈ 0.00083, so each frame the aim covers
        // under 0.1% of the gap, a slow drift.
        currentLookAt = Vector3.Lerp(currentLookAt, ballPos, Time.deltaTime * 0.05f);
        transform.LookAt(currentLookAt);
    }


    public void UpdateRunnnigCamera()
    {

        // With the defaults, the camera sits 80 units behind the runner along its forward axis and
        // 30 up, aiming 17 units above the runner's camera point.
        transform.position = runNinja.GetCameraPositionForRunner() - runNinja.transform.forward * runCameraZ;
        transform.position += Vector3.up * runCameraY;
        transform.LookAt(runNinja.GetCameraPositionForRunner() + Vector3.up * runCameraLookOffset);
    }

    // Camera that follows 3P Runner
    public void Update3PRunnnigCamera()
    {
        // These assignments overwrite the public fields on every call, so inspector values are
        // lost and UpdateRunnnigCamera also uses 60/33 afterwards.
        runCameraZ = 60f;
        runCameraY = 33f;

        // The runner's camera rotation is used as a direction and scaled by distance, and the
        // runner's pitch adds height; the aim point is 17 * 0.9 = 15.3 units up.
        transform.position = runNinja.GetCameraPositionForRunner() - runNinja.GetCameraRotationForRunner() * runCameraZ;
        transform.position += Vector3.up * (runCameraY + runNinja.GetCameraPitch());
        transform.LookAt(runNinja.GetCameraPositionForRunner() + Vector3.up * (runCameraLookOffset*0.9f));
    }


    void Update()
    {
        if (golfController == null)
            return;

        // Do not allow updating the camera, during flyby anims.
        if (golfController.FlybyAnimation)
        {
            // While the animated flyby plays, the Animator owns the transform.
            if (animatedFlyby)
                return;
            if (programaticFlyby)
            {
                ProgFlyby();
                return;
            }
        }

        // Check faded objects
        fadeTimer += Time.deltaTime;
        if (fadeTimer > FadeCheckTime)
        {
            fadeTimer = 0;
            UpdateFadeCheck();
        }

        
        // Presses that start over UI, with the joystick ignored, turn camera rotation off until
        // the button is released.
        if (Input.GetMouseButtonDown(0) && IsPointerOverUIObject())
        {
            cameraRotationOn = false;
        }

        if (Input.GetMouseButtonUp(0))
        {
            cameraRotationOn = true;
        }

        #region zoom and pan
        if (currentInput == InputMode.FLYING)
        {

            // Linear move at cameraMovementSpeed units per second.
            transform.position = Vector3.MoveTowards(transform.position, flyPoint, (cameraMovementSpeed) * Time.deltaTime);

            float dist = Vector3.Distance(transform.position, flyPoint);
            float totalDist = Vector3.Distance(golfCameraPos.transform.position, aerialCameraPos.transform.position);

            // Share of the golf-to-aerial distance already covered: with sockets 100 apart and 25
            // left to go, encomp is 0.75 and the rotation is startRot plus 75% of the arc.
            float encomp = (1 - Vector3.Distance(transform.position, flyPoint) / Vector3.Distance(golfCameraPos.transform.position, aerialCameraPos.transform.position));
            Vector3 finalArc = (flyRotation - startRot);

            //prevent path flip
            if (finalArc.y > 180) { finalArc.y -= 360; }
            else if (finalArc.y < -180) { finalArc.y += 360; }

            // The yaw arc is wrapped into -180..180 first: going from 350° to 10°, -340 becomes
            // +20, so the camera turns the short way through 0°. Only y is wrapped.
            Vector3 offset = finalArc * encomp;
            transform.eulerAngles = startRot + offset;
            bool posMet = false;
            bool rotMet = false;


            // Within 5 units the position snaps. The flight ends only when the position and the
            // euler angles (within 1 unit of each) are both met.
            if (Vector3.Distance(transform.position, flyPoint) < 5)
            {
                transform.position = flyPoint;
                posMet = true;
            }
            if (Vector3.Distance(transform.eulerAngles, flyRotation) < 1)
            {
                transform.eulerAngles = flyRotation;
                rotMet = true;
            }
            if (rotMet && posMet)
            {
                currentInput = InputMode.NONE;
            }
            // Returning here stops the socket snapping below from overriding the flight in
            // progress.
            return;
        }
        

        // In running input, Update leaves the transform untouched.
        if (currentInput == InputMode.RUNNING)
        {
            return;
        }
        #endregion zoom and pan


        if (cameraMode == CameraMode.AERIAL)
        {
            transform.position = aerialCameraPos.transform.position;
            transform.rotation = aerialCameraPos.transform.rotation;
        }
        else if (cameraMode == CameraMode.VICTORY)
        {
            transform.position = victoryCameraPos.transform.position;
            transform.rotation = victoryCameraPos.transform.rotation;
        }
        else
        {
            // In golf and running modes the aim object is hidden every frame.
            cameraAim.SetActive(false);
        }

        Debug.DrawLine(transform.position, transform.forward * 1000000, Color.green);
    }

    #region fade
    /// <summary>
    /// Casts a ray from origin toward targetPos on the Default layer. Anything hit more than 1 unit
    /// short of the target counts as an occluder; newly hit objects start fading and are added to
    /// fadedObjects, and all occluders from this check are returned.
    /// </summary>
    List<GameObject> FadeFromRayHit(Vector3 origin, Vector3 targetPos, float distance = 150)
    {
        Ray ray = new Ray(origin, (targetPos - origin).normalized);
        // RaycastNonAlloc fills at most 5 entries, so any hits past five are not seen.
        RaycastHit[] cachedRayCastBuffer = new RaycastHit[5];
        int hits = Physics.RaycastNonAlloc(ray, cachedRayCastBuffer, distance, LayerMask.GetMask("Default"), QueryTriggerInteraction.UseGlobal);
        List<GameObject> rayHits = new List<GameObject>();

        //Iterate hits
        for (int i = 0; i < hits; i++)
        {

            RaycastHit hit = cachedRayCastBuffer[i];

            //Get the object
            GameObject obj = hit.transform.gameObject;

            // Ignore if the camera is closer to the object than we're the target
            float distanceToTarget = Vector3.Distance(ray.origin, targetPos);
            // Target 50 away: a hit at 30 is faded, but a hit at 49.5 gives 50.5, which is not
            // below 50, so objects touching the target stay visible.
            if (hit.distance + 1.0f < distanceToTarget)
            {

                // Start fading if the object isn't already fading
                if (!fader.IsObjectFadedOut(obj))
                {
                    StartCoroutine(fader.FadeOut(obj, 0.1f, FadeCheckTime));
                    fadedObjects.Add(obj);
                }
                rayHits.Add(obj);
            }
        }
        return rayHits;
    }

    /// <summary>
    /// Back faces are turned on for these rays so that hits from inside a mesh register too, and
    /// turned back off afterwards for other physics queries.
    /// </summary>
    private void UpdateFadeCheck()
    {
        // If we should check for the fading, recheck for faded objects and fade accordingly
        Physics.queriesHitBackfaces = true;
        if (cameraMode == CameraMode.GOLF || cameraMode == CameraMode.RUNNING)
        {
            List<GameObject> rayResult = new List<GameObject>();
            // In golf mode the ray aims at the cached ball position; in running mode it aims at
            // the runner.
            if (cameraMode == CameraMode.GOLF)
                rayResult.AddRange(FadeFromRayHit(transform.position, ballPos));
                if (cameraMode == CameraMode.RUNNING)
                {
                rayResult.AddRange(FadeFromRayHit(transform.position, runNinja.transform.position));
            }

            // Objects faded earlier that were not hit this time fade back in.
            foreach (GameObject obj in fadedObjects)
            {
                if (!rayResult.Contains(obj) && fader.IsObjectFadedOut(obj))
                {
                    StartCoroutine(fader.FadeIn(obj, 0.1f, 0.0f));
                }
            }
        }
        else
        {
            // Make sure things are reset if somehow we exited running mode abrutly
            if (fadedObjects.Count > 0)
            {
                fadedObjects.Clear();
                StartCoroutine(fader.FadeInAll(0.1f));
            }
        }
        Physics.queriesHitBackfaces = false;
    }


    #endregion fade

    /// <summary>
    /// Each call flips between animated flights to the aerial and golf sockets, and tells the
    /// tutorial about the switch.
    /// </summary>
    public void ToggleAerialView(bool fromOpponent = false)
    {
        if (!aerialView)
        {
            aerialView = true;
            GoToAerialView();
            if (golfController.isTutorial)
            {
                golfController.tutorialController.SwitchToAerialView();
            }
        }
        else
        {
            aerialView = false;
            GoToGolfView();
            if (golfController.isTutorial)
            {
                golfController.tutorialController.SwitchToGolfView();

            }
        }
    }

    /// <summary>
    /// Passing false only clears aerialView: cameraMode and currentInput stay as they are, and
    /// there is no flight back.
    /// </summary>
    public void SetAerialView(bool set, bool fromOpponent = false)
    {
        if (set)
        {
            aerialView = true;
            GoToAerialView();
        }
        else
        {
            aerialView = false;
        }
    }

    public void ResetLookAt()
    {
        LookAtTarget();
        cameraHasCut = false;

    }

    /// <summary>
    /// Polls once per frame until the local player's controller exists, then aims at the ball and
    /// jumps to the golf socket unless the victory view is showing.
    /// </summary>
    private IEnumerator WaitForNewShot()
    {
        while (golfController == null)
        {
            GamePlayer localPlayer = GamePlayerManager.LocalPlayer;
            if (localPlayer != null)
                golfController = localPlayer.GolfController;
            if (golfController == null)
                yield return null;
        }
        ResetLookAt();
        if (cameraMode != CameraMode.VICTORY)
        {
            JumpToGolfView();
        }
    }

    public void NewShot()
    {
        StartCoroutine(WaitForNewShot());
    }

    public void LookAtTarget()
    {
        transform.LookAt(ballPos);
    }

    /// <summary>
    /// Moves at 80% of the ball's speed, so the camera trails further behind the faster the ball
    /// goes.
    /// </summary>
    void MoveTowardsTarget()
    {
        float speed = ball.GetVelocity().magnitude;
        transform.position = Vector3.MoveTowards(transform.position, ballPos, speed * 0.8f * Time.deltaTime);
    }

    /// <summary>
    /// Moves Camera.main to the given socket's pose at once.
    /// </summary>
    public void PuttingCamera(GameObject cameraSocket)
    {
        UnityEngine.Camera.main.transform.position = cameraSocket.transform.position;
        UnityEngine.Camera.main.transform.rotation = cameraSocket.transform.rotation;
    }

    /// <summary>
    /// Starts an animated flight: Update's FLYING branch carries the camera from its current pose
    /// to the aerial socket.
    /// </summary>
    void GoToAerialView()
    {
        flyPoint = aerialCameraPos.transform.position;
        flyRotation = aerialCameraPos.transform.eulerAngles;
        aerialView = true;
        startRot = transform.eulerAngles;
        currentInput = InputMode.FLYING;
        cameraMode = CameraMode.AERIAL;
    }

    void GoToGolfView()
    {
        flyPoint = golfCameraPos.transform.position;
        flyRotation = golfCameraPos.transform.eulerAngles;
        startRot = transform.eulerAngles;
        aerialView = false;
        currentInput = InputMode.FLYING;
        cameraMode = CameraMode.GOLF;
    }

    /// <summary>
    /// Unlike GoToAerialView, this places the camera on the socket at once, with no flight.
    /// </summary>
    void JumpToAerialView()
    {
        aerialView = true;
        transform.position = aerialCameraPos.transform.position;
        transform.eulerAngles = aerialCameraPos.transform.eulerAngles;
        cameraMode = CameraMode.AERIAL;
    }

    void JumpToGolfView()
    {
        aerialView = false;
        // The socket is null before OnEnterGameMode; the pose is then skipped but the mode is
        // still set to GOLF.
        if(golfCameraPos != null)
        {
            transform.position = golfCameraPos.transform.position;
            transform.eulerAngles = golfCameraPos.transform.eulerAngles;
        }
        cameraMode = CameraMode.GOLF;
    }

    public void JumpToVictoryView()
    {
        aerialView = false;
        if (victoryCameraPos != null)
        {
            transform.position = victoryCameraPos.transform.position;
            transform.eulerAngles = victoryCameraPos.transform.eulerAngles;
        }
        cameraMode = CameraMode.VICTORY;
    }

    /// <summary>
    /// Shakes the camera around for cameraShakeTime seconds.
    /// </summary>
    /// <param name="duration"> Not used; the shake lasts cameraShakeTime.</param>
    /// <param name="magnitude"> How far to offset by, .8 is a good default. </param>
    /// <returns></returns>
    public IEnumerator Shake(float duration, float magnitude, bool running = false)
    {
        // The offset fades linearly: with magnitude 0.8, halfway through (0.125 s left, perc 0.5)
        // x and y move by up to ±0.4, z is unchanged, and the start position is restored at the
        // end. With running set, the base is re-read every frame so the shake follows the moving
        // camera.
        Vector3 originalPos = transform.position;

        float currentTime = cameraShakeTime;

        while (currentTime > 0)
        {
            if (running)
                originalPos = transform.position;

            float perc = currentTime / cameraShakeTime;
            float x = UnityEngine.Random.Range(-1f, 1f) * magnitude * perc + originalPos.x;
            float y = UnityEngine.Random.Range(-1f, 1f) * magnitude * perc + originalPos.y;

            transform.position = new Vector3(x, y, originalPos.z);
            currentTime -= Time.deltaTime;
            yield return null;
        }

        transform.position = originalPos;
    }

    /// <summary>
    /// Handle AVOID FOULING IN PLAY flyby appearing from the Ninjas' hands before the ninja has moved at all.
    /// </summary>
    public void EndAnimatedFlyby()
    {
        // Turning off the Animator stops it writing the transform. The local ninja's CameraSocket
        // becomes the end pose, the speeds are set so the move takes progFlybyTime, and the
        // countdown begins.
        animatedFlyby = false;
        programaticFlyby = true;
        GetComponent<Animator>().enabled = false;

        var player = FindObjectOfType<GamePlayerManager>().GamePlayers.Find(x => x.IsLocalPlayer());
        if (player != null)
        {
            endPos = player.GolfNinja.parent.transform.SearchHierarchy("CameraSocket").position;
            endRot = player.GolfNinja.parent.transform.SearchHierarchy("CameraSocket").eulerAngles;
            CalculateFlySpeed();
            CalculateRotSpeed();
            StartCoroutine(ProgFlybyCountdown());
        }   
    }


    public void CancelAnimatedFlyby()
    {
        // With both flags off, Update runs its normal logic even while FlybyAnimation is still
        // set.
        animatedFlyby = false;
        programaticFlyby = false;
        GetComponent<Animator>().enabled = false;
    }


    void CalculateFlySpeed()
    {
        // Example: 300 units with progFlybyTime 3 gives 100 units per second.
        float dist = Vector3.Distance(transform.position, endPos);
        flybySpeed = dist / progFlybyTime;

    }
    void CalculateRotSpeed()
    {
        Vector3 ogEnd = transform.eulerAngles;
        //This prevents camera roll from happening when the euler angle flips between > 180 and < 180
        if (ogEnd.x < 180 && endRot.x > 180) { endRot.x -= 360f; }
        if (ogEnd.x > 180 && endRot.x < 180) { endRot.x += 360f; }
        if (ogEnd.y < 180 && endRot.y > 180) { endRot.y -= 360f; }
        if (ogEnd.y > 180 && endRot.y < 180) { endRot.y += 360f; }
        if (ogEnd.z < 180 && endRot.z > 180) { endRot.z -= 360f; }
        if (ogEnd.z > 180 && endRot.z < 180) { endRot.z += 360f; }

        // After unwrapping, a yaw from 350° to 10° moves the end to 370°, so the change is +20°,
        // not -340°. Dividing by progFlybyTime turns it into degrees per second.
        rotSpeed.x = (endRot.x - ogEnd.x);
        rotSpeed.y = (endRot.y - ogEnd.y);
        rotSpeed.z = (0f);
        rotSpeed /= progFlybyTime;
        rotSpeed.z = 0f;

    }

    void ProgFlyby()
    {
        transform.position = Vector3.MoveTowards(transform.position, endPos, flybySpeed * Time.deltaTime);
        // Rotate turns in local space, so z is cleared every frame to stop roll from building up.
        transform.Rotate(rotSpeed * Time.deltaTime);
        Vector3 temp = transform.eulerAngles;
        temp.z = 0;
        transform.eulerAngles = temp;

        // Arriving clears FlybyAnimation on every GolfController, which ends the flyby branch in
        // Update; the rotation is not snapped to endRot.
        if (Vector3.Distance(transform.position, endPos) < 0.001f)
        {
            programaticFlyby = false;
            foreach (GolfController go in FindObjectsOfType<GolfController>())
            {
                go.FlybyAnimation = false;
            }
        }
    }

    IEnumerator ProgFlybyCountdown()
    {
        // Shows Ready, Set and FORE! one second apart, then destroys the text; this runs
        // separately from the flyby movement.
        GameObject countdown = Instantiate(Resources.Load<GameObject>("UI/Prefabs/TerrainDisplay"), golfController.canvasRef.transform);
        countdown.GetComponent<Text>().text = "Ready";
        yield return new WaitForSeconds(1f);
        countdown.GetComponent<Text>().text = "Set";
        yield return new WaitForSeconds(1f);
        countdown.GetComponent<Text>().text = "FORE!";
        yield return new WaitForSeconds(1f);
        Destroy(countdown);
    }


    private bool IsPointerOverUIObject()
    {
        //Referencing this code for GraphicRaycaster
        // the ray cast appears to require only eventData.position.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);


        for (int i = 0; i < results.Count; i++)
        {
            // Joystick objects are dropped so that a drag on them does not count as a UI press;
            // i-- keeps the index on the element that shifted into the removed slot.
            if (results[i].gameObject.name == "vStick" || results[i].gameObject.name == "Stick")
            {
                results.Remove(results[i]);
                i--;
            }
        }

        return results.Count > 0;
    }

}
