/*
 * Runs the options popup. It shows the current display name in an editable field and toggles the
 * target frame rate between 60 and 30. On exit it sends a name update only when the field differs
 * from PlayFabManager.DisplayName, then closes through the PopupController on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsController : MonoBehaviour
{
    [SerializeField]
    private InputField nameDisplayText;

    /// <summary>
    /// Starts true without reading Application.targetFrameRate, so the first toggle always sets 30.
    /// </summary>
    private bool highPerformance = true;

    private void Start()
    {
        nameDisplayText.text = PlayFabManager.DisplayName;
    }

    public void ToggleHighPerformanceMode()
    {
        highPerformance = !highPerformance;

        if (highPerformance)
        {
            Application.targetFrameRate = 60;
        }
        else
        {
            Application.targetFrameRate = 30;
        }
    }

    public void OnExitClicked()
    {
        SaveOptions();
    }

    private void SaveOptions()
    {
        if (PlayFabManager.DisplayName != nameDisplayText.text)
        {
            FindObjectOfType<PlayFabManager>().UpdateUserName(nameDisplayText.text);
        }

        GetComponent<PopupController>().CloseCurrentScreen();
    }
}
