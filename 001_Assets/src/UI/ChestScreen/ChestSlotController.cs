/*
 * Shows one chest slot in one of four states: empty, locked, unlocking or unlocked. It turns on
 * the matching child object and sets the button. It also formats the time left and the unlock time
 * as hour, minute and second text. The gem cost shown is one gem per whole minute remaining.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ChestSlotController : MonoBehaviour
{
    public GameObject empty;
    public GameObject locked;
    public GameObject unlocking;
    public GameObject unlocked;

    public Text lockedTimeToUnlockText;
    public Text lockedChestTypeText;
    public Image lockedChestImage;

    public Text unlockingTimeText;
    public Text unlockingGemsText;
    public Image unlockingChestImage;

    public Text unlockedChestTypeText;
    public Image unlockedChestImage;

    /// <summary>
    /// Each state shows exactly one of the four children. Only the empty slot turns its button off.
    /// </summary>
    public void SetEmpty()
    {
        empty.SetActive(true);
        locked.SetActive(false);
        unlocking.SetActive(false);
        unlocked.SetActive(false);
        GetComponent<Button>().interactable = false;
    }

    public void SetLocked()
    {
        empty.SetActive(false);
        locked.SetActive(true);
        unlocking.SetActive(false);
        unlocked.SetActive(false);
        GetComponent<Button>().interactable = true;
    }
    public void SetUnlocking()
    {
        empty.SetActive(false);
        locked.SetActive(false);
        unlocking.SetActive(true);
        unlocked.SetActive(false);
        GetComponent<Button>().interactable = true;
    }
    public void SetUnlocked()
    {
        empty.SetActive(false);
        locked.SetActive(false);
        unlocking.SetActive(false);
        unlocked.SetActive(true);
        GetComponent<Button>().interactable = true;
    }


    public void SetTimeRemaining(TimeSpan timeRem)
    {
        string s = "";
        // Total hours are cast to int, so more than a day still shows in hours: 1 day 2 hours
        // gives "26H".
        if ((int)timeRem.TotalHours > 0)
        {
            s += (int)timeRem.TotalHours + "H ";
        }
        if (timeRem.Minutes > 0)
        {
            s += timeRem.Minutes + "M ";
        }
        // Seconds always show. So 1h 5m 3s becomes "1H 5M 3S" and 45 seconds becomes "45S".
        s += timeRem.Seconds + "S";
        unlockingTimeText.text = s;
        // The whole minutes left become the gem cost, dropping seconds: 1h 5m 3s costs 65 and 45
        // seconds costs 0.
        SetGemCost((int)timeRem.TotalMinutes);
    }

    private void SetGemCost(int minutesRemaining)
    {
        unlockingGemsText.text = minutesRemaining.ToString();
    }

    public void SetChestType(string type)
    {
        lockedChestTypeText.text = type;
        unlockedChestTypeText.text = type;
    }

    public void SetTimeToUnlock(int minutes)
    {
        // Minutes only, with no seconds. 90 gives "1H 30M", 120 gives "2H " with a trailing space,
        // and 0 leaves the text empty.
        TimeSpan timeRem = new TimeSpan(0, minutes, 0);
        string s = "";
        if((int)timeRem.TotalHours > 0)
        {
            s += (int)timeRem.TotalHours + "H ";
        }
        if(timeRem.Minutes > 0)
        {
            s += timeRem.Minutes + "M";
        }
        lockedTimeToUnlockText.text = s;
    }
    
    /// <summary>
    /// All three state images share one sprite, so changing state needs no new image.
    /// </summary>
    public void SetImage(Sprite sprite)
    {
        lockedChestImage.sprite = sprite;
        unlockingChestImage.sprite = sprite;
        unlockedChestImage.sprite = sprite;
    }
}
