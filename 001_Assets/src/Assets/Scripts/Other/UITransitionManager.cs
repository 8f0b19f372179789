/*
 * Keeps a list of UITransitions objects that other code registers; Unity's Start call creates the
 * list.
 */
using UnityEngine;


using System.Collections.Generic;





public class UITransitionManager : MonoBehaviour {



    List<UITransitions> uiTransitions;



    private void Start()

    {

        uiTransitions=new List<UITransitions>();

    }



    /// <summary>
    /// Register only after Start has run, since the list does not exist before then; duplicates are
    /// kept.
    /// </summary>
    public void RegisterUITransition( UITransitions ut)

    {

        uiTransitions.Add(ut);

    }



}
