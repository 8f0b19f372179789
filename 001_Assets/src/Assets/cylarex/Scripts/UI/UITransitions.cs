/*
 * Plays the menu's enter and exit animations for the top and bottom bars and for each screen.
 * Start caches the Animators under every screen and hides all screens except home. Each
 * StartTransition method then sets the trigger and speed on one screen's Animators and raises
 * isTransition for transitionTime seconds. UI buttons call IsAnimating to check that flag.
 * Entering a screen activates it first, but exiting does not deactivate it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UITransitions : MonoBehaviour
{
    #region Variables
    public float transitionTime;
    public float transitionSpeed;

    public Animator bottomBar;
    public Animator topBar;

    public GameObject homeScreen;
    public GameObject clubsScreen;
    public GameObject storeScreen;
    public GameObject giftScreen;
    public GameObject replayScreen;

    private bool isTransition;

    private Animator[] homeAnimators;
    private Animator[] clubAnimators;
    private Animator[] storeAnimators;
    private Animator[] giftAnimators;
    private Animator[] replayAnimators;


    #endregion Variables

    #region MonoB

    // Use this for initialization
    private void Start()
    {
        // The Animators are cached before the screens are deactivated below, because
        // GetComponentsInChildren without includeInactive skips inactive objects.
        homeAnimators = homeScreen.GetComponentsInChildren<Animator>();
        clubAnimators = clubsScreen.GetComponentsInChildren<Animator>();
        storeAnimators = storeScreen.GetComponentsInChildren<Animator>();
        giftAnimators = giftScreen.GetComponentsInChildren<Animator>();
        replayAnimators = replayScreen.GetComponentsInChildren<Animator>();

        clubsScreen.SetActive(false);
        storeScreen.SetActive(false);
        giftScreen.SetActive(false);
        replayScreen.SetActive(false);
    }

    // Update is called once per frame
    private void Update()
    {
    }
    #endregion MonoB

    #region Functions

    #region Bar Transitions
    public void StartTransitionInBars()
    {
        // The bars get the same speed as the screens. The TransIn or TransOut trigger is the only
        // difference between the two bar methods.
        topBar.SetFloat("Speed", transitionSpeed);
        bottomBar.SetFloat("Speed", transitionSpeed);
        topBar.SetTrigger("TransIn");
        bottomBar.SetTrigger("TransIn");
    }

    public void StartTransitionOutBars()
    {
        topBar.SetFloat("Speed", transitionSpeed);
        bottomBar.SetFloat("Speed", transitionSpeed);
        topBar.SetTrigger("TransOut");
        bottomBar.SetTrigger("TransOut");
    }
    #endregion Bar Transitions

    #region Screen Transitions

    #region Home
    public void StartTransitionInHome()
    {
        isTransition = true;
        TransitionIn(homeAnimators);
        StartCoroutine(Transitioning());
    }

    public void StartTransitionOutHome()
    {
        isTransition = true;
        TransitionOut(homeAnimators);
        StartCoroutine(Transitioning());
    }
    #endregion Home

    #region Club
    public void StartTransitionInClubs()
    {
        // The clubs screen was deactivated in Start, so it must be switched on before its
        // Animators can play.
        clubsScreen.SetActive(true);
        isTransition = true;
        TransitionIn(clubAnimators);
        StartCoroutine(Transitioning());
    }

    public void StartTransitionOutClubs()
    {
        isTransition = true;
        TransitionOut(clubAnimators);
        StartCoroutine(Transitioning());
    }
    #endregion Club

    #region Store
    public void StartTransitionInStore()
    {
        storeScreen.SetActive(true);
        isTransition = true;
        TransitionIn(storeAnimators);
        StartCoroutine(Transitioning());
    }

    public void StartTransitionOutStore()
    {
        isTransition = true;
        TransitionOut(storeAnimators);
        StartCoroutine(Transitioning());
    }
    #endregion Store

    #region Gift
    public void StartTransitionInGift()
    {
        giftScreen.SetActive(true);
        isTransition = true;
        TransitionIn(giftAnimators);
        StartCoroutine(Transitioning());
    }

    public void StartTransitionOutGift()
    {
        isTransition = true;
        TransitionOut(giftAnimators);
        StartCoroutine(Transitioning());
    }
    #endregion Gift

    #region Replay
    public void StartTransitionInReplay()
    {
        replayScreen.SetActive(true);
        isTransition = true;
        TransitionIn(replayAnimators);
        StartCoroutine(Transitioning());
    }

    public void StartTransitionOutReplay()
    {
        isTransition = true;
        TransitionOut(replayAnimators);
        StartCoroutine(Transitioning());
    }
    #endregion Replay

    #endregion Screen Transitions

    void TransitionIn(Animator[] currAnimator)
    {
        foreach (var anim in currAnimator)
        {
            anim.SetTrigger("TransIn");
            anim.SetFloat("Speed", transitionSpeed);
        }
    }

    void TransitionOut(Animator[] currAnimator)
    {
        foreach (var anim in currAnimator)
        {
            anim.SetTrigger("TransOut");
            anim.SetFloat("Speed", transitionSpeed);
        }
    }

    /// <summary>
    /// Each call starts its own timer, so when transitions overlap, the first timer to finish
    /// clears the flag.
    /// </summary>
    IEnumerator Transitioning()
    {
        yield return new WaitForSeconds(transitionTime);
        isTransition = false;
    }

    #region For UI Buttons
    /// <summary>
    /// Reports whether a transition started within the last transitionTime seconds is still treated
    /// as running.
    /// </summary>
    public bool IsAnimating()
    {
        return isTransition;
    }
    #endregion For UI Buttons

    #endregion Functions
}
