/*
 * Routes the settings buttons. Options and languages open their popups through MainMenuController.
 * Tutorial reloads through MainController only when one exists in the scene. Help opens Helpshift.
 */
using UnityEngine;

public class SettingsPopupController : MonoBehaviour
{
    private MainMenuController mainMenuController;
    private MainController _mainController;

    // Use this for initialization
    private void Start()
    {
        // Both controllers are looked up once in Start, and the button handlers rely on those
        // lookups.
        mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
        _mainController = FindObjectOfType<MainController>();
    }

    public void OptionsButton()
    {
        mainMenuController.OpenPopupOptions();
    }

    public void LanguagesButton()
    {
        mainMenuController.OpenPopupLanguages();
    }

    public void TutorialButton()
    {
        if (_mainController)
        {
            _mainController.ReloadTutorial();
        }
    }

    public void HelpButton()
    {
        HelpshiftStartup.ShowHelp();
    }
}
