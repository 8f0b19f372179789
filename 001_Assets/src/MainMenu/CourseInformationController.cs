/*
 * Fills the course name, par and distance labels when the scene starts, reading the static course
 * info and the local player's golf controller.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CourseInformationController : MonoBehaviour
{
    private GolfController golfController;
    private MainController mainController;

    [SerializeField]
    [Header("References")]
    private TextMeshProUGUI courseNameText;

    [SerializeField]
    private TextMeshProUGUI parText;

    [SerializeField]
    private TextMeshProUGUI distanceText;

    private void Start()
    {
        golfController = GamePlayerManager.LocalPlayer.GolfController;
        mainController = FindObjectOfType<MainController>();
        if (mainController)
        {
            courseNameText.text = MainController.CourseInfo.name;
            parText.text = $"Par: {MainController.CourseInfo.par}";
            // Format "00" rounds and pads to two digits: 7.6 gives "08", 245.4 gives "245".
            distanceText.text = golfController.DistanceToHole.ToString("00") + " Yards";
        }
    }

    /// <summary>
    /// Refreshes name and par only; the distance label keeps its last value.
    /// </summary>
    public void Setup()
    {
        courseNameText.text = MainController.CourseInfo.name;
        parText.text = $"Par: {MainController.CourseInfo.par}";
    }
}
