/*
 * Holds at most one earned power-up for the local player, shows it on a tagged UI button and
 * applies it through the player's other controllers. Pickups call SetPower, which records the
 * power, sets the button's icon and label and immediately calls UsePower. Instant powers are
 * applied and cleared at once. Timed powers start a countdown that Update drains and shows as a
 * fill, and EndTimedPower then undoes the effect and clears the power. While a power is held, new
 * pickups are ignored, and Update hides the button whenever a shot is starting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PowerupController : MonoBehaviour
{
    #region Fields

    private GolfController golfController;
    private RunningController runningController;
    private RunningBehavior runningBehavior;
    private GolfInput golfInput;
    private BallBehaviour ballBehavior;
    private GameStatsController gameStats;

    private GameObject powerupTextPrefab;

    private GameObject timerObject;

    /// <summary>
    /// Duration in seconds of every timed power, and also the divisor for the timer fill.
    /// </summary>
    private float powerTime = 5f;
    private float timer;
    /// <summary>
    /// isTimed drives the countdown in Update, and timedPowerActive blocks UsePower.
    /// StartTimedPower sets both, and EndTimedPower clears both.
    /// </summary>
    private bool isTimed = false;
    private bool timedPowerActive = false;

    public enum Powers
    {
        NONE,
        INVULNERABLE,
        PERFECTFOCUS,
        DOUBLEPOWER,
        BOUNCYBALL,
        DOUBLECOINS,
        TEMPHP,
        HEAL,
        SPEEDBOOST,
        LUNARLEAP
    }

    /// <summary>
    /// Stays set for the whole run of a timed power, which is why SetPower ignores pickups until
    /// EndTimedPower clears it.
    /// </summary>
    private PowerupController.Powers currentPower;

    private GameObject powerButton;
    private Image powerIcon;
    #endregion

    private GamePlayer gamePlayer;
    // Start is called before the first frame update
    void Start()
    {
        gamePlayer = this.GetGamePlayer();

        // Copies on remote players remove themselves, so the lookups below and all later calls run
        // only for the local player.
        if (!gamePlayer.IsLocalPlayer()) {
            Destroy(this);
            return;
        }

        golfController = gamePlayer.GolfController;
        runningController = gamePlayer.RunningController;
        runningBehavior = gamePlayer.RunningBehavior;
        golfInput = gamePlayer.GolfInput;
        ballBehavior = gamePlayer.Ball;
        gameStats = gamePlayer.GameStats;

        powerupTextPrefab = Resources.Load<GameObject>("UI/Prefabs/PowerUpTextPrefab");

        powerButton = GameObject.FindGameObjectWithTag("UsePower");

        // The timer image and the icon are looked up under the button by the names Timer and Icon,
        // and the SetNoPower call below hides the button until a power is earned.
        timerObject = powerButton.transform.SearchHierarchy("Timer").gameObject;

        powerIcon = powerButton.transform.SearchHierarchy("Icon").gameObject.GetComponent<Image>();

        SetNoPower();
    }

    // Update is called once per frame
    void Update()
    {
        if (isTimed)
        {
            // The fill runs from 1 down to 0; for example, with 2.5 s left of 5 s the fill is 0.5.
            // The fill is set before the timer is reduced, and the power ends on the first frame
            // the timer drops below zero.
            float timerImage = timer / powerTime;
            timerObject.GetComponent<Image>().fillAmount = timerImage;
            timer -= Time.deltaTime;
            if (timer < 0)
            {
                EndTimedPower();
            }
        }

        // The button is hidden while a shot is starting and shown again afterwards only if a power
        // is still held, so after a power is cleared it stays hidden.
        if (golfInput.StartShot)
        {
            powerButton.SetActive(false);
        }
        else if (!golfInput.StartShot && currentPower != Powers.NONE)
        {
            powerButton.SetActive(true);
        }
    }

    public void UsePower()
    {
        // A dead player or an already running timed power makes the call do nothing, and
        // currentPower is left as it was.
        if (runningBehavior.IsDead())
        {
            return;
        }

        if (timedPowerActive) {
            return;
        }

        switch (currentPower)
        {
            case Powers.NONE:
                Debug.Log("You do not have a power.");
                break;

            case Powers.BOUNCYBALL:
                ActivateBouncyBall();
                break;

            case Powers.DOUBLECOINS:
                ActivateDoubleCoins();
                break;

            case Powers.DOUBLEPOWER:
                ActivateDoublePower();
                break;

            case Powers.INVULNERABLE:
                ActivateInvulnerable();
                break;

            case Powers.PERFECTFOCUS:
                ActivatePerfectFocus();
                break;

            case Powers.TEMPHP:
                ActivateTempHP();
                break;

            case Powers.HEAL:
                ActivateHeal();
                break;

            case Powers.SPEEDBOOST:
                ActivateSpeedBoost();
                break;

            case Powers.LUNARLEAP:
                ActivateLunarLeaps();
                break;

            default:
                // NONE powerup handled at beginning of switch statement
                Debug.LogError("Powerup " + currentPower + " does not have an activation function in PowerupController.");
                break;
        }
    }

    #region Power Special Functions

    /// <summary>
    /// Sets the powerup to NONE. Should be used when powerup is used.
    /// </summary>
    public void SetNoPower()
    {
        currentPower = Powers.NONE;
        powerButton.SetActive(false);
    }

    /// <summary>
    /// Sets the PowerUp to a specific powerup based on the PickupType.
    /// </summary>
    /// <param name="type">The type of PowerUp that was earned.</param>
    public void SetPower(PickupController.PickupType type)
    {
        // Only one power is held at a time, so a pickup that arrives while any power is held,
        // including a running timed one, is discarded.
        if (currentPower != Powers.NONE) { return; }

        string powerName;
        powerButton.SetActive(true);

        // Only five pickup types map to a power here. Any other type logs an error and returns
        // before the label is written.
        switch (type)
        {
            case PickupController.PickupType.DOUBLECOINS:
                currentPower = Powers.DOUBLECOINS;
                SetImage("DoubleCoins_ICon");
                powerName = "Double Coins";
                break;

            case PickupController.PickupType.INVULNERABLE:
                currentPower = Powers.INVULNERABLE;
                SetImage("Invulnerable_Icon");
                powerName = "Invulnerability";
                break;

            case PickupController.PickupType.HEAL:
                currentPower = Powers.HEAL;
                SetImage("Heal_Icon");
                powerName = "Heal";
                break;

            case PickupController.PickupType.SPEEDBOOST:
                currentPower = Powers.SPEEDBOOST;
                SetImage("Speed_Boost_Icon_Temp");
                powerName = "Speed Boost";
                break;

            case PickupController.PickupType.LUNARLEAPS:
                currentPower = Powers.LUNARLEAP;
                SetImage("MoonShoes");
                powerName = "Lunar Leap";
                break;

            default:
                Debug.LogError("Powerup " + type + " does not exist in PowerupController.");
                return;
        }

        powerButton.GetComponentInChildren<Text>().text = powerName;
        powerButton.GetComponent<Button>().interactable = true;
        // Every earned power is used immediately on pickup rather than waiting for a button press.
        UsePower();
    }
    #endregion

    #region Feedback for the user
    private void SetImage(string power)
    {
        powerIcon.sprite = Resources.Load<Sprite>("Powerups/Icons/" + power);
        Color color = powerIcon.color;
        // Alpha is forced to 1 so the icon shows even if it had been made transparent.
        color.a = 1;
        powerIcon.color = color;
    }

    private void NoImage()
    {
        Color color = powerIcon.color;
        color.a = 0;
        powerIcon.color = color;
    }

    private void DisplayPowerupText(string powerName)
    {
        // Each call spawns a new text under the object named PowerupText and calls Die on it. A
        // "+" prefix marks a gained power, and LosePowerUpText uses "-" for a lost one.
        GameObject powerupText = GameObject.Find("PowerupText");
        GameObject tempText = Instantiate(powerupTextPrefab, powerupText.transform);
        tempText.GetComponent<Text>().text = "+ " + powerName;
        tempText.GetComponent<PowerUpTextController>().Die();
    }

    public void LosePowerUpText(string powerName)
    {
        GameObject powerupText = GameObject.Find("PowerupText");
        GameObject tempText = Instantiate(powerupTextPrefab, powerupText.transform);
        tempText.GetComponent<Text>().text = "- " + powerName;
        tempText.GetComponent<PowerUpTextController>().Die();
    }
    #endregion

    #region Functions for activating powerups

    /// <summary>
    /// Activates the Bouncy Ball PowerUp, which makes the ball bouncy.
    /// </summary>
    private void ActivateBouncyBall()
    {
        ballBehavior.ActivateBouncyBall();
        DisplayPowerupText("Bouncy Ball");
        // Instant powers clear themselves right away, which also hides the button.
        SetNoPower();
    }

    /// <summary>
    /// Activates the Double Coins PowerUp, which doubles the amount of coins earned.
    /// </summary>
    private void ActivateDoubleCoins()
    {
        gameStats.ActivateDoubleCoins();
        DisplayPowerupText("Double Coins");
        // Timed powers keep currentPower set so that EndTimedPower knows which effect to undo.
        StartTimedPower();
    }

    private void DeactivateDoubleCoins()
    {
        gameStats.DeactivateDoubleCoins();
        LosePowerUpText("Double Coins");
        // Reached from EndTimedPower once the countdown runs out, and EndTimedPower's own
        // SetNoPower call afterwards leaves the same state.
        SetNoPower();
    }

    /// <summary>
    /// Activates the Double Power PowerUp, which doubles the power of the ShurikenPower and MissilePower abilities.
    /// </summary>
    private void ActivateDoublePower()
    {
        golfController.ActivateDoublePower();
        DisplayPowerupText("Double Power");
        SetNoPower();
    }

    /// <summary>
    /// Activates the Invulnerable PowerUp, which makes the player invulnerable to obstacles.
    /// </summary>
    private void ActivateInvulnerable()
    {
        runningBehavior.ActivateInvulnerable();
        DisplayPowerupText("Invulnerability");
        StartTimedPower();
    }

    private void DeactivateInvulnerable()
    {
        runningBehavior.DeactivateInvulnerable();
        LosePowerUpText("Invulnerability");
        SetNoPower();
    }

    /// <summary>
    /// Activates the Perfect Focus PowerUp, which makes them more accurate when aiming, giving them a lot more power.
    /// </summary>
    private void ActivatePerfectFocus()
    {
        golfController.ActivatePerfectFocus();
        golfInput.ActivatePerfectFocus();
        DisplayPowerupText("Perfect Focus");
        SetNoPower();
    }

    /// <summary>
    /// Activates the Heal PowerUp, which restores one point of health.
    /// </summary>
    private void ActivateHeal()
    {
        runningBehavior.Heal();
        DisplayPowerupText("Health +1");
        SetNoPower();
    }

    /// <summary>
    /// Activates the Temporary Health PowerUp, which only logs that it is not available.
    /// </summary>
    private void ActivateTempHP()
    {
        Debug.Log("Temp HP has not been implemented yet.");
    }

    /// <summary>
    /// Activates the Speed Boost PowerUp, which makes player move faster.
    /// </summary>
    private void ActivateSpeedBoost()
    {
        runningBehavior.ActivateSpeedBoost();
        DisplayPowerupText("Speed Boost");
        StartTimedPower();
    }

    private void DeactivateSpeedBoost()
    {
        runningBehavior.DeactivateSpeedBoost();
        LosePowerUpText("Speed Boost");
        SetNoPower();
    }

    /// <summary>
    /// Activates the Lunar Leap PowerUp, which allows the player to triple jump to the appropriate height.
    /// </summary>
    private void ActivateLunarLeaps()
    {
        runningBehavior.ActivateLunarLeaps();
        DisplayPowerupText("Lunar Leaps");
        StartTimedPower();
    }

    private void DeactivateLunarLeaps()
    {
        runningBehavior.DeactivateLunarLeaps();
        LosePowerUpText("Lunar Leaps");
        SetNoPower();
    }

    /// <summary>
    /// Starts the timer for the current power up.
    /// </summary>
    private void StartTimedPower()
    {
        // Restarts the countdown at the full duration, shows the timer image and locks out
        // UsePower until the power ends.
        timer = powerTime;
        isTimed = true;

        timerObject.SetActive(true);

        timedPowerActive = true;
    }

    private void EndTimedPower()
    {
        // The flags are cleared before dispatching, so the deactivate methods run with no timed
        // power marked active.
        isTimed = false;
        timedPowerActive = false;

        timerObject.SetActive(false);

        // Only the four timed powers have an undo step, and every other value goes straight to the
        // final SetNoPower.
        switch (currentPower)
        {
            case Powers.INVULNERABLE:
                DeactivateInvulnerable();
                break;

            case Powers.SPEEDBOOST:
                DeactivateSpeedBoost();
                break;

            case Powers.LUNARLEAP:
                DeactivateLunarLeaps();
                break;

            case Powers.DOUBLECOINS:
                DeactivateDoubleCoins();
                break;

            case Powers.TEMPHP:
                break;

            case Powers.HEAL:
                break;
        }

        SetNoPower();
    }
    #endregion
}
