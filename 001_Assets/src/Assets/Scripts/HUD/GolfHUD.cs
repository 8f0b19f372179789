/*
 * Slides the golf HUD panels in and out through an "In" bool on six animators, and keeps the
 * aerial-view button in step with GolfController. Each frame Update hides the button while putting
 * or prepping a putt. It also relabels the button when the controller's aerialViewSet changes. The
 * local aerialViewSet copy makes each relabel happen once per change, not every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GolfHUD : MonoBehaviour
{
    private MainController mainController;
    public GolfController golfController;

    // Anims
    [SerializeField, Header("Animators")] private Animator aerialViewButtonAnim;
    [SerializeField] private Animator windMeterAnim;
    [SerializeField] private Animator clubSelectionAnim;
    [SerializeField] private Animator shotPositionAnim;
    [SerializeField] private Animator terrainInfoAnim;
    [SerializeField] private Animator rangeAnim;

    // Misc
    private GameObject aerialViewButton;
    private bool aerialViewSet = false;

    void Start()
    {
        mainController = FindObjectOfType<MainController>();
        aerialViewButton = GeneralFunctions.SearchHierarchy(transform, "AerialViewButton").gameObject;

        // Bound to the local player's controller, so the HUD reflects only this client's state.
        golfController = GamePlayerManager.LocalPlayer.GolfController;
    }

    private void Update()
    {
        UpdateAerialViewButton();
    }

    public void ExitToMainMenu()
    {
        // Looked up again on every call instead of reusing Start's reference, so exit works even
        // if none existed at Start.
        mainController = FindObjectOfType<MainController>();
        if (mainController)
        {
            mainController.EndGame();
        }
    }

    private void GoRunning()
    {
        if (mainController)
        {
            mainController.TransitionToRunning();
        }
    }

    void UpdateAerialViewButton()
    {
        if (golfController)
        {
            if (golfController.state == GolfController.GolfState.PUTTING || golfController.state == GolfController.GolfState.PREPPING_PUT)
            {
                aerialViewButton.SetActive(false);
            }
            else
            {
                aerialViewButton.SetActive(true);
            }

            // Comparing against the local copy fires the switch only on the frame the controller's
            // flag changes.
            if (golfController.aerialViewSet && !aerialViewSet)
            {
                SwitchToAerialView();
            }
            else if (!golfController.aerialViewSet && aerialViewSet)
            {
                SwitchToGolfView();
            }
        }
    }

    void SwitchToAerialView()
    {
        aerialViewButton.GetComponentInChildren<Text>().text = "Take Shot";

        aerialViewSet = true;
    }

    void SwitchToGolfView()
    {
        aerialViewButton.GetComponentInChildren<Text>().text = "Aerial View";

        aerialViewSet = false;
    }

    public void ShowHUD()
    {
        aerialViewButtonAnim.SetBool("In", true);
        windMeterAnim.SetBool("In", true);
        clubSelectionAnim.SetBool("In", true);
        shotPositionAnim.SetBool("In", true);
        terrainInfoAnim.SetBool("In", true);
        rangeAnim.SetBool("In", true);
    }

    public void CloseHUD()
    {
        aerialViewButtonAnim.SetBool("In", false);
        windMeterAnim.SetBool("In", false);
        clubSelectionAnim.SetBool("In", false);
        shotPositionAnim.SetBool("In", false);
        terrainInfoAnim.SetBool("In", false);
        rangeAnim.SetBool("In", false);
    }

    /// <summary>
    /// Retracts only the aerial button and club selection while a shot is charged. CloseHUD
    /// retracts all six after the shot, and ShowHUD restores them.
    /// </summary>
    public void TakeShot()
    {
        aerialViewButtonAnim.SetBool("In", false);
        clubSelectionAnim.SetBool("In", false);
    }
}
