/*
 * Fills one tour belt in the menu from a Resort: its name, a "Tour N" label and an image loaded by
 * name. Tapping the belt asks the MainMenuController, found in Awake, to pay for that resort's
 * tour and then reports the tap.
 */
using NGCore.Data;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class TourBeltController : MonoBehaviour
{
    #region Variables
    #region References

    private MainMenuController mainMenuController;
    private MainController mainController;

    #endregion References

    #region Common Strings

    public string beltName { get; private set; }
    public string beltTourNumber { get; private set; }

    #endregion Common Strings

    #region Ui Elements

    public Text beltNameText;
    public Text beltTourNumberText;

    [SerializeField] private Image resortImage;

    #endregion Ui Elements

    #region UnMonoBehaviour Vars

    private LeaderboardData leaderboardData;

    #endregion UnMonoBehaviour Vars

    private Resort _resort;

    #endregion Variables

    #region MonoB

    void Awake()
    {
        mainMenuController = FindObjectOfType<MainMenuController>();
        leaderboardData = FindObjectOfType<LeaderboardData>();
        mainController = FindObjectOfType<MainController>();
    }

    #endregion MonoB

    #region Init
    public void SetupResort(Resort resort)
    {
        _resort = resort;

        SetupName(_resort.Name);
        // The label is one more than the resort ID, so ID 0 shows as "Tour 1".
        SetupTourNumber((_resort.ID + 1).ToString());

        SetupImage(_resort.Name);
    }

    private void SetupImage(string resortName)
    {
        // Spaces are stripped before the lookup, so "Pine Valley" loads
        // UI/ResortImages/PineValley. An unmatched name leaves the image with no sprite.
        var formattedName = resortName.Replace(" ", string.Empty);
        resortImage.sprite = Resources.Load<Sprite>("UI/ResortImages/" + formattedName);
    }

    private void SetupLeaderboards(string courseName)
    {
        /*  This is where we would setup the personal bests and leaderboard position
         *  if that was ever added back in. As of right now this is handled in the old way
         *  with the leaderboard manager.
         */
    }

    private void SetupName(string name)
    {
        beltName = name;

        beltNameText.text = name;
    }

    private void SetupTourNumber(string number)
    {
        beltTourNumber = number;

        beltTourNumberText.text = "Tour " + number;
    }
    #endregion Init

    #region ButtonFunctions
    public void BeltClicked()
    {
        // Uses the resort stored by SetupResort, so the belt must be set up before it is tapped.
        mainMenuController.PayForTour(_resort);

        if (mainMenuController)
            mainMenuController.ButtonTapped(gameObject);
    }

    #endregion ButtonFunctions
}
