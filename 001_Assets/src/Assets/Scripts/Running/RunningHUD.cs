/*
 * Sets up the running-stage HUD. Awake finds the two child buttons by name, and Start finds the
 * scene's MainController and wires the golf button, so a click asks that controller to switch to
 * golf.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunningHUD : MonoBehaviour
{

    private MainController mainController;
    private Button exitButton;
    private Button playGolfButton;
    // Start is called before the first frame update
    void Start()
    {
        mainController = FindObjectOfType(typeof(MainController)) as MainController;
        // Relies on Awake having already filled playGolfButton, since Awake runs before Start.
        playGolfButton.onClick.AddListener(PlayGolf);
    }

    private void Awake()
    {
        exitButton = transform.Find("ExitButton").GetComponent<Button>();
        playGolfButton = transform.Find("PlayGolfButton").GetComponent<Button>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ExitToMainMenu()
    {

    }

    private void PlayGolf()
    {
        if(mainController)
        {
            mainController.TransitionToGolf();
        }
    }

}
