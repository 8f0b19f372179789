/*
 * Setting GemCost writes it to the label, e.g. 5 becomes "x5".
 */
using UnityEngine;
using UnityEngine.UI;

public class GemResetButton : MonoBehaviour
{
    public int GemCost { set => gemCostText.text = $"x{value}"; }

    [SerializeField]
    private Text gemCostText = null;
}
