/*
 * Finds the MainMenuController on Start and exposes one button handler per language for the
 * language popup.
 */
using UnityEngine;

public class LanguagePopupController : MonoBehaviour
{
    private MainMenuController mainMenuController;

    // Use this for initialization
    private void Start()
    {
        // The "as" cast yields null, rather than throwing, when no MainMenuController is in the
        // scene.
        mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;
    }

    // Update is called once per frame
    private void Update()
	{
	}

    public void EnglishButton()
    {
    }

    public void FrenchButton()
    {
    }

    public void ItalianButton()
    {
    }

    public void GermanButton()
    {
    }

    public void JapaneseButton()
    {
    }

    public void ArabicButton()
    {
    }
}
