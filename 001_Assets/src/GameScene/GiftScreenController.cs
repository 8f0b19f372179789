using UnityEngine;

public class GiftScreenController : MonoBehaviour
{
    MainMenuController mainMenuController;

    // Start is called before the first frame update
    void Start()
    {
        // Looked up once; BackButton requires a MainMenuController to have been in the scene when
        // Start ran.
        mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void BackButton()
    {
        mainMenuController.GoToHomeScreen();
    }


}
