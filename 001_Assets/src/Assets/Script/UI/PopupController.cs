/*
 * Drives screen transitions. On Start, every Animator under this object gets the TransIn trigger
 * and the Speed value. CloseCurrentScreen fires TransOut on the same animators. For popups, it
 * then waits transitionTime before destroying the object in a golf game, or asking
 * MainMenuController to close it otherwise. Start must have run before CloseCurrentScreen, because
 * it fills anims.
 */
using UnityEngine;
using System.Collections;

public class PopupController : MonoBehaviour
{
    private Animator[] anims;
    private MainMenuController main;

    public bool isPopup;
    public bool inGolfGame;

    public float transitionTime;
    public float transitionSpeed;

    // Use this for initialization
    private void Start()
    {
        // GetComponentsInChildren also returns an Animator on this GameObject itself.
        anims = GetComponentsInChildren<Animator>();
        main = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;

        foreach (Animator a in anims)
        {
            a.SetTrigger("TransIn");
            a.SetFloat("Speed", transitionSpeed);
        }
    }

    // Update is called once per frame
    private void Update()
	{
	}

    public void CloseCurrentScreen()
    {
        foreach (Animator a in anims)
        {
            a.SetTrigger("TransOut");
            a.SetFloat("Speed", transitionSpeed);
        }
        // A screen that is not a popup only plays TransOut and stays in the hierarchy.
        if (isPopup)
        {
            StartCoroutine(Exiting());
        }
    }

    IEnumerator Exiting()
    {
        yield return new WaitForSeconds(transitionTime);
        if (inGolfGame)
        {
            Destroy(gameObject);
        }
        else
        {
            main.ClosePopup(gameObject);
        }
    }

    public float GetTransitionTime()
    {
        return transitionTime;
    }
}
