using System.Collections.Generic;
using UnityEngine;
using NGCore.Data;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Handles input for golf player
/// </summary>
public partial class GolfInput : MonoBehaviour
{
    //Fields
    GolfController gc;
    GolfNinjaBehavior golfNinjaBehavior;

    public RectTransform canvasRect { get; set; }
    float touchMargin = 100;
    Vector2 ballPosition;
    Queue<GolfCommand> inputEvents = new Queue<GolfCommand>();
    Vector3 clickOrigin;
    public GameObject startShotLocation { get; set; }
    public GameObject pullBall { get; set; }
    public GameObject shotAim { get; set; }
    public GameObject arrow { get; set; }

    public Text powerPercentText;
    public Image powerPercentImage;
    public Image powerMeter;
    Image powerMeterFill;
    GameObject ball;

    GolfHUD golfHUD;

    Vector2 uiOffset;

    bool maxPower = false;
    Vector2 maxPull;

    public GameObject target { get; set; }
    public bool StartShot { get; private set; }

    float uiScaler;

    float maxPowerPull = 250;
    float overPowerPull = 300;
    float overPullPercent = 10;
    Color overPowerColor = Color.red;

    float minPullBallSize = 80;
    float maxPullBallSize = 225;

    float distanceToTargetCenter;
    float distanceTravelled;
    readonly float travelSpeed = 800;
    bool left = true;
    float currDistance;
    readonly float perfectMargin = 25;
    readonly float goodMargin = 50;
    readonly float maxDistance = 350;
    [Header("Target Properties")]
    float minShot = 350;
    float maxShot = 300;
    Vector2 targetPosition;

    //Prefabs
    [Header("Prefabs")]
    public GameObject shotResultsPrefab;
    private bool isChatOpen = false;

    private bool perfectFocus = false;

    private GamePlayer gamePlayer;
    private bool isLocalPlayer;

    private bool overUI = false;

    private bool touchControls = false;
    private float touchID = -1;
    private Vector2 powerMeterPos;

    void Start()
    {
        gamePlayer = this.GetGamePlayer();
        isLocalPlayer = this.IsLocalPlayer();

        targetPosition = target.transform.position;

        Hookup();
        powerMeterFill = GeneralFunctions.SearchHierarchy(powerMeter.transform, "PowerMeterFill").GetComponent<Image>();
        powerMeterPos = powerMeter.transform.position;
        //Calculate values
        ShowShotUI(false);
        CalculateUIProperties();
        CalculatedUIOffset();

        golfHUD = FindObjectOfType<GolfHUD>();
    }

    /// <summary>
    /// Where the input is actually managed along with all the math
    /// This is separated so that input only starts when the mouse is clicked and finished when the mouse is let go
    /// </summary>
    void UpdateInput()
    {
        // Don't run if shot is taken
        if (gc.ShotTaken)
            return;

        // Hide start shot location when aerial view set
        if (gc.aerialViewSet)
        {
            startShotLocation.SetActive(false);
        }
        else
        {
            startShotLocation.SetActive(true);
        }

        while (inputEvents.Count > 0 && !gamePlayer.IsGameOver)
        {
            GolfCommand cmd = inputEvents.Dequeue();

            InputData inputData = cmd.inputData;
            // Compute the "true" mouse position based on screen resolution.
            inputData.pointerPosition = new Vector3(
                    cmd.inputData.pointerPosition.x * Screen.width,
                    cmd.inputData.pointerPosition.y * Screen.height,
                    cmd.inputData.pointerPosition.z);

            // Check for the initial mouse press
            if (inputData.inputType == InputType.MouseDown)
            {
                if (IsPointerOverUIObject())
                {
                    overUI = true;
                }
                // A press starts a shot only within 100 screen pixels of the start marker, outside
                // aerial view and before a shot is taken. Any other press just sets the origin for
                // rotation dragging.
                Vector2 touchPos = startShotLocation.transform.position;
                clickOrigin = inputData.pointerPosition; // Where we start the click for mouse calc
                //check to see if player is over ball when mouse is pressed
                if (Vector2.Distance(touchPos, inputData.pointerPosition) < 100 && !gc.aerialViewSet && !gc.ShotTaken)
                {
                    StartShot = true;
                    MPLog.LogFrameEvent("StartShotTrigger");

                    // Fixed at press time. PullBack treats this distance as a 100% pull.
                    distanceToTargetCenter = Vector2.Distance((Vector2)clickOrigin, (Vector2)target.transform.position);

                    cmd.checkTouchPos = true;
                }
            }

            // Drag rotation uses only the horizontal change since the last event. overUI, set by a
            // press over UI, blocks rotation until the next MouseUp clears it.
            if (!StartShot && !isChatOpen &&
                inputData.inputType == InputType.MouseMove
                && !overUI)
            {
                Vector2 touchPos = inputData.pointerPosition - clickOrigin;
                RotateShot(touchPos.x);
                // Moving the origin each event makes every move apply only its own delta, not the
                // total since the press.
                clickOrigin = inputData.pointerPosition;
            }
            else if (!StartShot && inputData.inputType == InputType.MouseUp)
            {
                gc.SetHiddenPoint();
                overUI = false;
            }
            else if (inputData.inputType == InputType.MouseUp && StartShot) // End result
            {

                //Setup power and world force
                Vector3 swipe = inputData.pointerPosition - clickOrigin;
                // The release must end the shot state even when it is cancelled, so the next press
                // can start again.
                StartShot = false;
                ShowShotUI(false);

                // A drag of 10 pixels or less down cancels the shot and brings the HUD back.
                bool shot = swipe.y < -10;

                // Same formula as the MouseMove branch, so the shown power matches the hit. With
                // uiScaler 1 (maxPowerPull 250): a 250px pull gives 1/1.9 = 0.526, +0.25 = 0.776.
                // 400px gives 0.842, snapped to 1. 600px gives 1.263, so 1 + 1.263/1.3*0.05 =
                // about 1.049.
                float power = -swipe.y / maxPowerPull;
                power /= 1.9f;          // 1.9 

                //Power windows
                if (power < 1 && power >= .75)
                    power = 1;
                else if (power < .75)
                    power += .25f;
                else if (power > 1)
                {
                    power = 1 + (power / 1.3f * .05f);
                }

                // Update the drive guide based on power
                if (gc.state == GolfController.GolfState.PREPPING_SHOT)
                {
                    // After release the guide is drawn at power 1, not at the power just used.
                    gc.SetupDriveGuide(1);
                }
                else if (gc.state == GolfController.GolfState.PREPPING_PUT)
                    gc.SetupPutGuide(1);

                //Only shoot the ball in the appropriate conditions
                if (shot)
                {
                    // Arrow x is roughly in ±maxDistance (350), so this is about -1..1, and 0 on a
                    // perfect hit. The sign is flipped before the hit.
                    float hook = CheckHookSlice() / maxDistance;
                    hook = -hook;

                    gc.StartShot(power, hook);

                    if (CommandLineArgs.IsMultiplayer)
                    {
                        // Other clients get the ball position with the same power and hook.
                        NetworkPlayer.LocalNetworkPlayer.CallCmdHitBall(ball.transform.position, power, hook);
                    }

                    if (gc)
                    {
                        golfHUD.CloseHUD();
                    }
                }
                else
                {
                    if (gc)
                    {
                        golfHUD.ShowHUD();
                    }
                }
            }
            else if (inputData.inputType == InputType.MouseMove && StartShot) // Power charging
            {
                //Get Power for the shot
                Vector3 swipe = inputData.pointerPosition - clickOrigin;

                //ignore if holding the mouse button above the start location
                if (swipe.y > 0)
                {
                    // An upward drag counts as zero pull, so it never adds power.
                    swipe.y = 0;
                }


                // PullBack must run before PingPongArrow, since its travel percent sets the arrow
                // speed.
                float travelPercent = PullBack(inputData.pointerPosition);
                SetTarget(swipe.y);
                RotateShot(swipe.x / 5);

                //update ball to correct location
                clickOrigin.x = inputData.pointerPosition.x;
                if (gc)
                {
                    golfHUD.TakeShot();
                }
                PingPongArrow(travelPercent);

                // Same 10 pixel threshold that decides whether a release shoots.
                if (swipe.y < -10)
                {
                    gc.UpdateSwingWeight(travelPercent);
                }

                // Only the local player's power readout and guide are updated.
                if (gc.IsLocalPlayer())
                {
                    float power = -swipe.y / maxPowerPull;
                    power /= 1.9f;          // 1.9 

                    //Power windows
                    if (power < 1 && power >= .75)
                        power = 1;
                    else if (power < .75)
                        power += .25f;
                    else if (power > 1)
                    {
                        power = 1 + (power / 1.3f * .05f);
                    }

                    // Updates the number and power bar values
                    UpdatePower(power);

                    // Updates the drive guide from the input
                    if (gc.state == GolfController.GolfState.PREPPING_SHOT)
                        gc.SetupDriveGuide(power);
                    else if (gc.state == GolfController.GolfState.PREPPING_PUT)
                        gc.SetupPutGuide(power);
                }
            }
        }
    }


    /// <summary>
    /// Tracks mouse and calls update input when mouse is clicked/held
    /// </summary>
    private void Update()
    {
        // Stop input if player is not in golf, is multiplayer, and is not the local player.
        if (gamePlayer.GameMode != NinjaGameMode.Golf) return;
        // In multiplayer only the local player's instance reads input.
        if (CommandLineArgs.IsMultiplayer && !isLocalPlayer)
            return;

        BallBehaviour ballBehaviour = ball.GetComponent<BallBehaviour>();

        // There are scenarios where the ball suddently switches states without
        // returning to the reset state. If the ball is flipping around on the green
        // without interferance, we can check to see if the ball is truly stopped aka NOT in flight.
        if (ballBehaviour.InFlight() == false)
        {
            // Input is queued and processed only while the ball is at rest.
            Vector3 newposition = Vector3.zero;

            if (Input.touchCount > 0)   //TOUCH
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch myTouch = Input.GetTouch(i);
                    // Positions are stored as 0..1 of the screen. UpdateInput scales them back to
                    // pixels.
                    newposition = new Vector3(myTouch.position.x / Screen.width, myTouch.position.y / Screen.height, 0f);

                    // Only the first finger down is tracked, and -1 means none. Other fingers
                    // neither queue events nor run UpdateInput.
                    if (myTouch.phase == TouchPhase.Began && touchID == -1)
                    {
                        touchID = myTouch.fingerId;
                        inputEvents.Enqueue(GolfCommand.CreateFromInputData(InputData.CreateMouseEvent(InputType.MouseDown, newposition)));
                    }
                    else if ((myTouch.phase == TouchPhase.Moved || myTouch.phase == TouchPhase.Stationary) && myTouch.fingerId == touchID)
                    {
                        inputEvents.Enqueue(GolfCommand.CreateFromInputData(InputData.CreateMouseEvent(InputType.MouseMove, newposition)));
                    }
                    else if ((myTouch.phase == TouchPhase.Ended || myTouch.phase == TouchPhase.Canceled) && myTouch.fingerId == touchID)
                    {
                        // Clearing the id before the check below prevents a second UpdateInput for
                        // the ended touch.
                        touchID = -1;
                        inputEvents.Enqueue(GolfCommand.CreateFromInputData(InputData.CreateMouseEvent(InputType.MouseUp, newposition)));
                        UpdateInput();
                    }

                    if (myTouch.fingerId == touchID)
                        UpdateInput();
                }
            }
            else
            {
                newposition = new Vector3(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height, Input.mousePosition.z);


                if (Input.GetMouseButtonDown(0))
                {
                    inputEvents.Enqueue(GolfCommand.CreateFromInputData(InputData.CreateMouseEvent(InputType.MouseDown, newposition)));
                }

                if (Input.GetMouseButtonUp(0))
                {

                    inputEvents.Enqueue(GolfCommand.CreateFromInputData(InputData.CreateMouseEvent(InputType.MouseUp, newposition)));
                }

                // We need to accomodate for when the player's
                // mouse exits the game window, as the buttons
                // will not receive a MouseUp event.
                if (Input.GetMouseButton(0))
                {
                    inputEvents.Enqueue(GolfCommand.CreateFromInputData(InputData.CreateMouseEvent(InputType.MouseMove, newposition)));
                }
                if (Input.GetKey(KeyCode.LeftArrow))
                {
                    inputEvents.Enqueue(GolfCommand.CreateFromInputData(InputData.CreateKeyEvent(InputType.KeyDown, KeyCode.LeftArrow)));
                }
                if (Input.GetKey(KeyCode.RightArrow))
                {
                    inputEvents.Enqueue(GolfCommand.CreateFromInputData(InputData.CreateKeyEvent(InputType.KeyDown, KeyCode.RightArrow)));
                }
                UpdateInput();
            }
        }

    }

    /// <summary>
    /// Set our fields
    /// </summary>
    void Hookup()
    {
        GamePlayer gp = GetComponentInParent<GamePlayer>();
        gc = gp.GolfController;
        golfNinjaBehavior = gp.GolfNinja;
        ball = gp.Ball.gameObject;
    }

    /// <summary>
    /// Calculate scale factor based on device resolution
    /// (computer screens run at a much higher resolution then mobile devices)
    /// </summary>
    void CalculateUIProperties()
    {
        // Canvas height over screen height. Example: canvas 1080, screen 2160 gives 0.5, so
        // maxPowerPull becomes 500 screen pixels. This must run only once, or the divisions
        // compound.
        uiScaler = canvasRect.rect.height / Screen.height;

        maxPowerPull /= uiScaler;
        overPowerPull /= uiScaler;

    }

    /// <summary>
    /// Recalculate the offset on the screen for positioning of the power bar
    /// </summary>
    void CalculatedUIOffset()
    {
        // Half the canvas size, to shift bottom-left screen coordinates to a centred canvas
        // origin.
        uiOffset = new Vector2(canvasRect.sizeDelta.x / 2, canvasRect.sizeDelta.y / 2);
    }

    /// <summary>
    /// Figure out ball position so we can check against the vector position
    /// </summary>
    void CalculateBallPosition()
    {
        ballPosition = RectTransformUtility.WorldToScreenPoint(Camera.main, ball.transform.position) * uiScaler;
        ballPosition -= uiOffset;
    }

    /// <summary>
    /// Checkes to see if player clicked ball
    /// </summary>
    /// <param name="touchPos"></param>
    /// <returns></returns>
    bool CheckTouchPos(Vector2 touchPos)
    {
        bool xTouchCheck = false;
        bool yTouchCheck = false;

        // Accepts a ±touchMargin (100) box around the ball. Always false in aerial view.
        touchPos = touchPos * uiScaler - uiOffset;

        if (touchPos.x < ballPosition.x + touchMargin && touchPos.x > ballPosition.x - touchMargin)
        {
            xTouchCheck = true;
        }
        if (touchPos.y < ballPosition.y + touchMargin && touchPos.y > ballPosition.y - touchMargin)
        {
            yTouchCheck = true;
        }

        if (gc.aerialViewSet)
            return false;

        return (yTouchCheck && xTouchCheck);
    }

    /// <summary>
    /// Move ball back to show how far player has "pulled back"
    /// </summary>
    /// <param name="pointerPosition"></param>
    float PullBack(Vector2 pointerPosition)
    {
        // Pull is measured vertically only.
        pointerPosition.x = target.transform.position.x; // ignore x position for the pull bar display
        // The pull ball stops at distanceToTargetCenter + 100 from the press, so travelPercent
        // cannot exceed (d+100)/d.
        pullBall.transform.position = Vector2.MoveTowards(clickOrigin, pointerPosition, distanceToTargetCenter + 100);
        distanceTravelled = Mathf.Abs(clickOrigin.y - pullBall.transform.position.y);

        // Rescale the target toward the ball while is being pulled back.
        float travelPercent = distanceTravelled / distanceToTargetCenter;

        // Swiped 'up' instead of backwards
        if (pointerPosition.y > clickOrigin.y)
        {
            // An upward drag pins the pull ball at the press height at its smallest scale.
            Vector3 newPosition = pullBall.transform.position;
            newPosition.y = clickOrigin.y;
            pullBall.transform.position = newPosition;
            pullBall.GetComponent<RectTransform>().localScale = new Vector2(0.25f, 0.25f);
        }
        // Swiped perfectly, well or mostly
        // overflow.
        else if (travelPercent > 1f)
        {
            pullBall.GetComponent<RectTransform>().localScale = new Vector2(0.8f, 0.8f);
            // Don't want too much overflow.
            if (travelPercent > 1.3f)
            {
                travelPercent = 1.3f;
            }
            // Jitter radius is 100 * (travelPercent - 1) around the stored target. At 1.15 that is
            // 15, and at most 30 at the 1.3 cap. The capped value is what gets returned.
            target.transform.position = (Random.insideUnitCircle * (100f * (travelPercent - 1))) + targetPosition;
        }
        // Swiped back normally
        else
        {
            float min = 0.25f;
            // Scales linearly from 0.25 to 0.8. At travelPercent 0.5: 0.55*0.5 + 0.25 = 0.525.
            float scale = ((0.8f - min) * travelPercent) + min;
            pullBall.GetComponent<RectTransform>().localScale = new Vector2(scale, scale);
        }

        if (StartShot)
        {
            ShowShotUI(true);
        }

        return travelPercent;
    }

    /// <summary>
    /// Take the excess pull back and add power.
    /// Also "Choke up on the club" and lose some accuracy as excess pullback is added
    /// </summary>
    /// <returns></returns>
    float CheckOverPull(float power, float pull)
    {
        float overPullPower = 0f;
        // With uiScaler 1 the range is 300 - 250 = 50. A pull of 275 gives 25/50 = 0.5, so
        // 0.5*10/100 = 0.05 extra power, capped at 0.1 from 300 up.
        float overPullRange = overPowerPull - maxPowerPull;

        // Making sure that we are not pulling more than the overPull amount
        // This is the limit for overpower
        if (pull > overPowerPull)
        {
            pull = overPowerPull;
        }

        // We are not passed our "max power" yet
        if (pull <= maxPowerPull)
        {
            overPullPower = 0f;
        }
        else
        {
            // Remove the max pull distance, we don't need it in this calculation, leaving us with just the overPull amount.
            pull -= maxPowerPull;

            // Set the position of the pull ball, HUD element, to the over power position.
            pullBall.GetComponent<RectTransform>().localPosition = new Vector2(
                                                    pullBall.GetComponent<RectTransform>().localPosition.x,
                                                    pullBall.GetComponent<RectTransform>().localPosition.y - ((pull * uiScaler) / 2f));

            pull = pull / overPullRange;
            overPullPower = (pull * overPullPercent) / 100;
        }

        return overPullPower;
    }
    /// <summary>
    /// Hide or show shot UI
    /// </summary>
    /// <param name="set"></param>
    void ShowShotUI(bool set)
    {
        pullBall.SetActive(set);
        shotAim.SetActive(set);
        arrow.SetActive(set);
        target.SetActive(set);

        powerPercentImage.gameObject.SetActive(set);
        powerMeter.gameObject.SetActive(set);

        // Show the ninjas club's trail
        if (FindObjectOfType<GolfClubController>())
        {
            FindObjectOfType<GolfClubController>().ShowClubTrail();
        }
    }

    /// <summary>
    /// Set flag for if the player shot with max power
    /// </summary>
    /// <param name="set"></param>
    public void SetMaxPower(bool set)
    {
        maxPower = set;
    }

    /// <summary>
    /// Back and forth accuracy
    /// </summary>
    private void PingPongArrow(float power)
    {

        float howSpeed = travelSpeed;
        float ratio = 0;
        Vector3 localPosition = arrow.transform.localPosition;

        // UPGRADE: FOCUS
        float focusModMin_to_add = EquipmentDefs.focusModMin;
        float focusModAdd = EquipmentDefs.focusModMax;
        // A higher focus stat plus bonus lowers focusMod, and so the arrow speed.
        float focusMod = focusModMin_to_add + (1f - (gc.currentClubStats.focus + gc.CalculateFocusBonus())) * focusModAdd;
        // END: FOCUS UPGRADE

        if (power > 1)
        {
            // Only over-pull speeds up the arrow. At travelPercent 1.3 ratio is 1, so speed is
            // 1600 + focusMod.
            ratio = power - 1;
            ratio /= 0.3f;
        }
        else
        {
            ratio = 0;
        }
        howSpeed += focusMod + (travelSpeed * ratio);

        // While left is true the arrow moves toward +x. It flips only after passing ±maxDistance,
        // so x can overshoot by one frame's step.
        if (left)
        {
            localPosition.x += (howSpeed * Time.deltaTime);
            if (localPosition.x > maxDistance)
            {
                left = !left;
            }
        }
        else
        {
            localPosition.x -= (howSpeed * Time.deltaTime);
            if (localPosition.x < -maxDistance)
            {
                left = !left;
            }
        }

        arrow.transform.localPosition = localPosition;
        currDistance = localPosition.x;
    }

    /// <summary>
    /// Calculate if player hooked or sliced ball
    /// Show the hook or slice icons on shot based on where they land
    /// </summary>
    private float CheckHookSlice()
    {
        // A new results popup is created under the canvas on every call.
        GameObject shotResultsObj = Instantiate(shotResultsPrefab, canvasRect.transform);

        ShotResultsController shotResults = shotResultsObj.GetComponent<ShotResultsController>();

        // Under 25 is PERFECT and zeroes the hook. Under 50 is GOOD and keeps the raw offset.
        // Beyond that, the direction of travel picks HOOK or SLICE.
        if (Mathf.Abs(currDistance) < perfectMargin)
        {
            shotResults.SetShotResults(ShotResultsController.ShotResults.PERFECT);
            currDistance = 0;
        }
        else if (Mathf.Abs(currDistance) < goodMargin)
        {
            shotResults.SetShotResults(ShotResultsController.ShotResults.GOOD);
        }
        else if (Mathf.Abs(currDistance) > goodMargin && !left)
        {
            shotResults.SetShotResults(ShotResultsController.ShotResults.HOOK);
        }
        else if (Mathf.Abs(currDistance) > goodMargin && left)
        {
            shotResults.SetShotResults(ShotResultsController.ShotResults.SLICE);
        }
        return currDistance;
    }

    /// <summary>
    /// The target is used to show how far the golfer's pull back is.
    /// </summary>
    /// <param name="pull">Value of how far the mouse's distance is from the first click.</param>
    void SetTarget(float pull)
    {
    }

    /// <summary>
    /// player can rotate to left or right
    /// </summary>
    /// <param name="dif"></param>
    void RotateShot(float dif)
    {
        golfNinjaBehavior.RotateShot(dif);
        gc.ResetGuide();
    }
    /// <summary>
    /// check to see if chat is open will disable ability to swing if open (bug fix)
    /// </summary>
    public void SetChatOpen()
    {
        isChatOpen = true;
    }

    public void SetChatClosed()
    {
        isChatOpen = false;
    }

    /// <summary>
    /// Activate perfect focus
    /// </summary>
    public void ActivatePerfectFocus()
    {
        perfectFocus = true;
    }

    /// <summary>
    /// Deactivate perfect focus
    /// </summary>
    public void DeactivatePerfectFocus()
    {
        perfectFocus = false;
    }

    /// <summary>
    /// Update text  and rotate the power % bar
    /// </summary>
    /// <param name="power"></param>
    void UpdatePower(float power)
    {
        // The "00" format rounds: 0.776 shows "78%", 1.049 shows "105%".
        powerPercentText.text = (power * 100).ToString("00") + "%";

        powerMeterFill.fillAmount = power;
        if (power > 1)
        {
            Vector3 newPosition = powerMeter.transform.position;
            // Shake radius is power*100 - 100 pixels: about 4.9 at power 1.049.
            newPosition = Random.insideUnitCircle * ((power * 100) - 100) + powerMeterPos;
            powerMeter.transform.position = newPosition;
        }
        else
            powerMeter.transform.position = powerMeterPos;
        // Clamped so the indicator stays on its curve even when over-powered.
        power = Mathf.Clamp(power, 0, 1f);

        float max = 330f;
        float min = -250f;
        float jutLength = max - min;
        Vector3 localPosition = powerPercentImage.transform.localPosition;
        localPosition.y = min + (power * jutLength);
        // Curve from y -250 to 330. Power 0 gives x -462, 0.5 gives y 40 and x about -568.7, 1
        // gives x about -540.9.
        localPosition.x = -562f - (.2f * localPosition.y) + 0.0008f * localPosition.y * localPosition.y;
        powerPercentImage.transform.localPosition = localPosition;

    }
    /// <summary>
    /// Check to see if the player is over UI
    /// </summary>
    /// <returns></returns>
    private bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        // Tests the live mouse position, not the queued event's position.
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        return results.Count > 0;
    }

}
