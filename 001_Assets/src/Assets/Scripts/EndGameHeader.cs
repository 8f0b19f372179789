/*
 * Writes the course name and par from EndGameController into the header labels in Start, after
 * that controller's Awake has filled them.
 */
using UnityEngine;
using TMPro;

public class EndGameHeader : MonoBehaviour
{
    [Header("Controllers")]
    public EndGameController endGameController;

    [Header("References")]
    public TextMeshProUGUI courseName;
    public TextMeshProUGUI coursePar;

    void Start()
    {
        courseName.text = endGameController.CourseName;
        coursePar.text = "Par: " + endGameController.Par;
    }
}
