/*
 * Shows the popup for a chest on a timed unlock. When time is left, it shows that time and a gem
 * price of one gem per whole remaining minute; when none is left, it offers to open the chest. The
 * spend button either asks PlayFabManager to finish the unlock for that gem cost, passing the main
 * menu's chest-screen method as the callback, or opens the chest screen directly. Both paths then
 * close the popup. Setup must run first, because it finds the MainMenuController the button uses.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FinishUnlockPopupController : MonoBehaviour
{
    private MainMenuController mainMenuController;

    public Text timeRemText;
    public Text gemsSpendText;
    public Text spendGemsButtonText;

    private int chestNumber;
    private int gemCost;
    private bool finished;

    public void Setup(TimeSpan timeRemaining, int chestNum, bool unlocking)
    {
        mainMenuController = FindObjectOfType<MainMenuController>();

        SetTimeRemaining(timeRemaining, unlocking);
        SetChest(chestNum);
    }

    private void SetTimeRemaining(TimeSpan timeRemaining, bool unlocking)
    {
        // A zero or negative span counts as a chest that is ready to open.
        if (timeRemaining > TimeSpan.Zero)
        {
            string timeRemString = "";

            // Hours come from TotalHours, so spans longer than a day show all their hours, for
            // example 26 Hours. Zero hours or minutes are left out, but seconds always appear, so
            // 1h 0m 5s reads "1 Hours 5 Seconds".
            if ((int)timeRemaining.TotalHours > 0)
            {
                timeRemString = timeRemString + (int)timeRemaining.TotalHours + " Hours ";
            }
            if (timeRemaining.Minutes > 0)
            {
                timeRemString = timeRemString + timeRemaining.Minutes + " Minutes ";
            }

            timeRemString = timeRemString + timeRemaining.Seconds + " Seconds";

            if (unlocking)
            {
                timeRemText.text = "Already unlocking chest with " + timeRemString + " time remaining.";
            }
            else
            {
                timeRemText.text = "There is " + timeRemString + " to unlock chest.";
            }
            //Cost is 1 Gem per Minute of Time Remaining
            gemCost = (int)timeRemaining.TotalMinutes;
            // The cast truncates TotalMinutes, so 90 seconds costs 1 gem and any time under a
            // minute costs 0.
            gemsSpendText.text = "Would you like to spend " + gemCost + " to unlock the chest immediately?";
            spendGemsButtonText.text = "Spend " + gemCost + " Gems";

        }
        else
        {
            // Makes SpendGemsButton go straight to the chest screen instead of spending gems.
            finished = true;
            timeRemText.text = "There is a chest ready to be opened.";
            gemsSpendText.text = "Would you like to open it immediately?";
            spendGemsButtonText.text = "Unlock Chest";
        }
    }

    private void SetChest(int chestNum)
    {
        chestNumber = chestNum;
    }

    public void SpendGemsButton()
    {
        if (!finished)
        {
            FindObjectOfType<PlayFabManager>().FinishUnlockChest(gemCost, chestNumber, mainMenuController.GoToChestScreen);
            CancelButton();
        }
        else
        {
            mainMenuController.GoToChestScreen(chestNumber);
            CancelButton();
        }
    }

    public void CancelButton()
    {
        GetComponent<PopupController>().CloseCurrentScreen();
    }
}
