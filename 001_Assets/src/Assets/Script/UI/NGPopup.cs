/*
 * Pairs a popup kind from the Popups enum with its GameObject, so an open popup can be matched by
 * either one. The two Contains overloads are plain equality checks against the stored kind or the
 * stored object.
 */
using UnityEngine;
using UnityEngine.UI;

public class NGPopup
{
    public enum Popups
    {
        /// <summary>
        /// The enum's first member has the value 0, so a Popups field that was never set reads as
        /// none.
        /// </summary>
        none,
        clubCompare,
        clubInfo,
        clubSelect,
        languages,
        options,
        rank,
        settings,
        storeCompare,
        unablePurchase,
        currencyPurchase,
        finishUnlock,
        debugcourse,
        levelUp,
        news,
        profile,
        clubUpgrade,
        leaderboardIntro,
        masterIntro,
    }

    public Popups popupScreen;
    public GameObject popup;

    public NGPopup(Popups screen, GameObject pop)
    {
        popupScreen = screen;
        popup = pop;
    }

    public bool Contains(Popups screen)
    {
        if (screen == popupScreen)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool Contains(GameObject pop)
    {
        if (popup == pop)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
