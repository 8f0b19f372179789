/*
 * Drives the tutor popup used during first-time setup and the running tutorial. SetMaster is the
 * entry point: it re-anchors the popup's RectTransform, scales it, fills in the text for the
 * chosen step, and shows or hides the continue button and the name field. The continue callback
 * then hands off to the setup flow or the tutorial controller, whichever Start found in the scene,
 * and checks the name first when the input field is visible.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MasterPopupController : MonoBehaviour
{
    #region Enums

    //Master Anchor Type
    public enum MasterAnchor
    {
        center,
        top,
        bottom
    }

    //Master Scale Type
    public enum MasterScale
    {
        Small,
        Normal,
        Large
    }

    //Master Text Type
    public enum MasterText
    {
        //Masters
        Intro,
        CharacterSelect,
        NameCharacter,
        EndSetup,

        GolfIntro,
        RotateShot,
        AerialView,
        RotateAerial,
        BackToGolf,
        TakeShot,

        Jump,
        Attack,
        RotateLook,
        Run,
        EndTutorial
    }

    #endregion

    /// <summary>
    /// Both controllers are looked up once in Start; either one may be null when the scene contains
    /// only the other.
    /// </summary>
    private FtueController _ftueController;
    private TutorialController _tutorialController;

    [Header("References")]
    [SerializeField]
    private GameObject _continueButton;

    [SerializeField]
    private TextMeshProUGUI _masterText;

    [SerializeField]
    private InputField _textInput;

    private void Start()
    {
        _ftueController = FindObjectOfType<FtueController>();
        _tutorialController = FindObjectOfType<TutorialController>();
    }

    /// <summary>
    /// Each call sets all five aspects, so nothing from a previous step carries over; textInput
    /// defaults to hidden.
    /// </summary>
    public void SetMaster(MasterAnchor anchor, MasterScale scale, MasterText text, bool continueButton, bool textInput = false)
    {
        SetAnchor(anchor);
        SetScale(scale);
        SetText(text);
        SetContinueButton(continueButton);
        SetInput(textInput);
    }

    #region Helper Functions - Set type

    private void SetAnchor(MasterAnchor anchor)
    {
        switch (anchor)
        {
            case MasterAnchor.center:
                SetCenter();
                break;
            case MasterAnchor.top:
                SetTop();
                break;
            case MasterAnchor.bottom:
                SetBottom();
                break;
        }
    }

    /// <summary>
    /// Only the centered anchor resets the local position to zero; top and bottom change the
    /// anchors and pivot but keep whatever position the popup already has.
    /// </summary>
    private void SetCenter()
    {
        RectTransform rt = GetComponent<RectTransform>();
        rt.anchorMin = new Vector2(0.5f, 0.5f);
        rt.anchorMax = new Vector2(0.5f, 0.5f);
        rt.pivot = new Vector2(0.5f, 0.5f);

        transform.localPosition = Vector3.zero;
    }

    //Set the anchor points to the top
    private void SetTop()
    {
        RectTransform rt = GetComponent<RectTransform>();
        // An anchor and pivot of (0.5, 1) pin the popup's top edge to the middle of the parent's
        // top edge.
        rt.anchorMin = new Vector2(0.5f, 1.0f);
        rt.anchorMax = new Vector2(0.5f, 1.0f);
        rt.pivot = new Vector2(0.5f, 1.0f);
    }

    //Set the anchor points to the bottom
    private void SetBottom()
    {
        RectTransform rt = GetComponent<RectTransform>();
        // An anchor and pivot of (0.5, 0) pin the popup's bottom edge to the middle of the
        // parent's bottom edge.
        rt.anchorMin = new Vector2(0.5f, 0.0f);
        rt.anchorMax = new Vector2(0.5f, 0.0f);
        rt.pivot = new Vector2(0.5f, 0.0f);
    }


    //Set Continue Button
    private void SetContinueButton(bool set)
    {
        // The button is toggled through its GameObject, so while it is hidden it receives no
        // clicks.
        _continueButton.SetActive(set);
    }

    //Set Input Field
    private void SetInput(bool set)
    {
        _textInput.gameObject.SetActive(set);
    }

    //Set the scale of the Master Popup
    private void SetScale(MasterScale scale)
    {
        // Scales uniformly on all three axes: Small is 60 percent and Large 150 percent of the
        // prefab's size.
        switch (scale)
        {
            case MasterScale.Normal:
                transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                break;
            case MasterScale.Small:
                transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                break;
            case MasterScale.Large:
                transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                break;
        }
    }

    //Set the text of the Master Popup
    private void SetText(MasterText text)
    {
        switch (text)
        {
            #region FtueGolf

            //Master strings!
            case MasterText.Intro:
                // The two line breaks leave a blank line before the closing sentence.
                _masterText.text = "After many long years of ninja training, you are finally ready for the most difficult test of all... \n\nA round of Ninja Golf!";
                break;
            case MasterText.CharacterSelect:
                _masterText.text = "Now young Grasshopper, choose your ninja!";
                break;
            case MasterText.NameCharacter:
                _masterText.text = "And what should I call you?";
                break;
            case MasterText.EndSetup:
                _masterText.text = "Now you are ready for your first game of Ninja Golf!";
                break;

            //Golf Strings
            case MasterText.GolfIntro:
                // Lines that include the player's name read PlayFabManager.DisplayName when the
                // step is set, not when the popup is created.
                _masterText.text = "Welcome to Ninja Golf, " + PlayFabManager.DisplayName + "-san. Let us go over the basics of golf to get your training started.";
                break;
            case MasterText.RotateShot:
                _masterText.text = "Swipe left and right to rotate your aim.";
                break;
            case MasterText.AerialView:
                _masterText.text = "Tap here to go to your aerial view.";
                break;
            case MasterText.RotateAerial:
                _masterText.text = "Swipe left and right to rotate your shot again.";
                break;
            case MasterText.BackToGolf:
                _masterText.text = "Tap here once again " + PlayFabManager.DisplayName + "-san to take your shot.";
                break;
            case MasterText.TakeShot:
                _masterText.text = "Pull down here to take your shot.";
                break;

            #endregion

            #region Tutorial Running

            case MasterText.Jump:
                _masterText.text = "Now you are ready to learn how to run and fight, " + PlayFabManager.DisplayName + ". First, jump by tapping here.";
                break;
            case MasterText.Attack:
                _masterText.text = "To attack tap here. Be sure to watch the enemies tactics.";
                break;
            case MasterText.RotateLook:
                _masterText.text = "Use the right half of your device to look around. Don't let enemies sneak up behind you.";
                break;
            case MasterText.Run:
                _masterText.text = "Use the left half of your device to run.";
                break;
            case MasterText.EndTutorial:
                _masterText.text = "I have taught you everything you need to know. Now run through these enemies to the ball and finish this course, for there are many more to complete.";
                break;

            #endregion
        }
    }

    #endregion

    //Continue Button Callback
    public void ContinueButton()
    {
        // While the name field is active, the button submits the name instead of advancing the
        // flow.
        if (_textInput.IsActive())
        {
            //Check if user name is appropriate
            if (_textInput.text.Length < 3)
            {
                // Names shorter than three characters are refused by replacing the tutor text, and
                // the flow does not advance; "Al" is refused and "Ali" is passed on.
                _masterText.text = "That name is a tad short, maybe try another one?";
            }
            else
            {
                _ftueController.SetUserName(_textInput.text);
            }
        }
        else if (_ftueController)
        {
            _ftueController.Continue();
        }
        else if (_tutorialController)
        {
            _tutorialController.Continue();
        }
    }

    /// <summary>
    /// Back is routed only to the setup controller.
    /// </summary>
    public void BackButton()
    {
        _ftueController.Back();
    }
}
