/*
 * Opens the Helpshift help screen when the feedback button is clicked.
 */
using UnityEngine;

public class MasterPopupIntroController : MonoBehaviour
{
    public void OnFeedbackClick()
    {
        HelpshiftStartup.ShowHelp();
    }
}
