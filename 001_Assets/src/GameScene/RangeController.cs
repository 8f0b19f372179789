using UnityEngine;
using UnityEngine.UI;

public class RangeController : MonoBehaviour
{
    private GolfController golfController;

    [Header("References")]
    public Text rangeText;

    private float currentRange;

    // Start is called before the first frame update
    void Start()
    {
        golfController = GamePlayerManager.LocalPlayer.GolfController;
    }

    // Update is called once per frame
    void Update()
    {
        // The text is rebuilt only when the range changes, not every frame.
        if (currentRange != golfController.Range)
        {
            SetRange();
        }
    }

    void SetRange()
    {
        currentRange = golfController.Range;
        // Shows two decimals, e.g. 123.456 appears as 123.46.
        rangeText.text = "Distance to hole: " + currentRange.ToString("0.00") + " Yards";
    }

}
