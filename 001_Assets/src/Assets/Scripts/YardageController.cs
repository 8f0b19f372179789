/*
 * Shows a yardage value as text with at least two integer digits and one decimal, followed by "y".
 */
using TMPro;
using UnityEngine;

public class YardageController : MonoBehaviour
{
    public TextMeshProUGUI textMesh;

    public void SetYardage(float yardage)
    {
        // For example, 7.5 becomes "07.5y". The decimal separator follows the current culture.
        textMesh.text = yardage.ToString("00.0") + "y";
    }
}
