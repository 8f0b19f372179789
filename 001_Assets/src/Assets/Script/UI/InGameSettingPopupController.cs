/*
 * Quits a round from the in-game settings. It destroys the GamePlayerManager object, then ends the
 * game through MainController, and does nothing when no MainController was found.
 */
using UnityEngine;

public class InGameSettingPopupController : MonoBehaviour
{
    private MainController mainController;

    // Use this for initialization
    private void Start()
    {
        mainController = FindObjectOfType<MainController>();
    }

    public void QuitGame()
    {
        if (mainController)
        {
            Destroy(FindObjectOfType<GamePlayerManager>().gameObject);
            mainController.EndGame();
        }
    }
}
