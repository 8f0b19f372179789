/*
 * Restarts the game by loading the scene at build index 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ConnectionErrorPopupController : MonoBehaviour
{
    public void Restart()
    {
        SceneManager.LoadScene(0);
    }
}
