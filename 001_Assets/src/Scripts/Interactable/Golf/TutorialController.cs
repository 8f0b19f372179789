using UnityEngine;
using MasterText = MasterPopupController.MasterText;

// The tutorial hole: shows the master's steps one at a time, each waiting for the action it asks for
public class TutorialController : MonoBehaviour
{
    enum Action { Continue, RotateShot, AerialView, GolfView, ShotTaken, Jump, Attack, RotatingRunning, Running }

    static readonly MasterText[] steps =
    {
        MasterText.GolfIntro, MasterText.RotateShot, MasterText.AerialView, MasterText.RotateAerial, MasterText.BackToGolf, MasterText.TakeShot,
        MasterText.Jump, MasterText.Attack, MasterText.RotateLook, MasterText.Run, MasterText.EndTutorial
    };
    static readonly Action[] waitFor =
    {
        Action.Continue, Action.RotateShot, Action.AerialView, Action.RotateShot, Action.GolfView, Action.ShotTaken,
        Action.Jump, Action.Attack, Action.RotatingRunning, Action.Running, Action.Continue
    };

    private MasterPopupController masterPopup;
    private int step;
    private bool waitingForRun;

    // The golf HUDs come back once the tutorial shot is taken
    public bool ShowHUDs { get { return step > 5; } }

    void Start()
    {
        masterPopup = FindObjectOfType<MasterPopupController>();
        ShowStep();
    }

    // The jump and attack steps watch the runner
    void Update()
    {
        GamePlayer player = GamePlayerManager.LocalPlayer;
        if (!waitingForRun && player && player.GameMode == NinjaGameMode.Running)
        {
            if (player.RunningBehavior.IsJumping())
                Done(Action.Jump);
            if (player.RunningBehavior.IsAttacking())
                Done(Action.Attack);
        }
    }

    // After the last step the player finishes the hole; its hole-out leaves for the main menu
    public void Continue()
    {
        Done(Action.Continue);
    }

    public void RotateShot() { Done(Action.RotateShot); }
    public void SwitchToAerialView() { Done(Action.AerialView); }
    public void SwitchToGolfView() { Done(Action.GolfView); }
    public void RotatingRunning() { Done(Action.RotatingRunning); }
    public void Running() { Done(Action.Running); }

    // After a shot the steps wait until the runner is out (a shot out of bounds is taken again)
    public void ShotTaken()
    {
        waitingForRun = true;
        if (!Done(Action.ShotTaken))
            ShowStep();
    }

    public void SwitchToRunning()
    {
        waitingForRun = false;
        ShowStep();
    }

    bool Done(Action action)
    {
        if (step >= steps.Length || waitFor[step] != action)
            return false;

        step++;
        ShowStep();
        return true;
    }

    void ShowStep()
    {
        if (!masterPopup)
            return;

        bool show = step < steps.Length && !waitingForRun;
        masterPopup.gameObject.SetActive(show);
        if (show)
        {
            masterPopup.SetMaster(MasterPopupController.MasterAnchor.center, MasterPopupController.MasterScale.Normal, steps[step], waitFor[step] == Action.Continue);
        }
    }
}
