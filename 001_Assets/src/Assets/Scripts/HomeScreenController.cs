/*
 * Shows the player's chests in four home-screen slots and times their unlocking against PlayFab
 * server time. Start requests the server time once. Its callback sets timeSet and calls SetChests,
 * which maps inventory chests to slots in unlockSlotsUsed and saves new slot choices to each
 * chest's CustomData. From then on, Update advances the local clock each frame, and
 * SetTimeRemaining redraws every slot and works out which chest holds the single unlock slot.
 * Tapping a slot starts an unlock, shows the time left, or opens the chest screen once the time
 * has passed.
 */
using NGCore;
using NGCore.Data;
using PlayFab;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HomeScreenController : MonoBehaviour
{
    #region References
    MainMenuController mainMenuController;
    MainController mainController;
    GeneralSoundController gsc;

    #region Buttons
    [Header("Buttons")]
    public Button playButton;
    public Button eventButton;
    public Button offerButton;
    public Button newsButton;
    public Button rankButton;
    public Button questsButton;
    public Button earnedChestButton;
    #endregion

    #region Chests
    [Header("Chests")]
    public GameObject[] chestsObjs;
    /// <summary>
    /// Inventory index of the chest last tapped. StartUnlock and CheckUnlocked read it.
    /// </summary>
    private int currChest;
    /// <summary>
    /// Inventory index of the chest whose CustomData marks it as unlocking, or -1 if there is none.
    /// SetTimeRemaining resets and recomputes it every frame.
    /// </summary>
    private int chestUnlocking = -1;
    #endregion
    #endregion

    /// <summary>
    /// Set by the PlayFab callback, then advanced locally by Update.
    /// </summary>
    DateTime serverTime;
    /// <summary>
    /// Holds back Update and ChestButton until the server time has arrived. It stays false if the
    /// request fails.
    /// </summary>
    bool timeSet = false;

    /// <summary>
    /// True while some chest is unlocking. Only one chest may unlock at a time, and StartUnlock
    /// checks this before starting another.
    /// </summary>
    bool unlockSlotTaken = false;

    /// <summary>
    /// Four entries, one per slot. Each holds an index into
    /// DataStore.LocalPlayerData.Inventory.Chests, or -1 when the slot is empty.
    /// </summary>
    int[] unlockSlotsUsed;

    void Start()
    {
        mainMenuController = FindObjectOfType<MainMenuController>();
        mainController = FindObjectOfType<MainController>();
        gsc = FindObjectOfType<GeneralSoundController>();
        // The slot array and the server time are only set up when a MainController exists, so
        // every chest method depends on one being in the scene.
        if (mainController)
        {
            GetServerTime();
            unlockSlotsUsed = new int[] { -1, -1, -1, -1 };
        }

        CheckEnabledButtons();
    }

    private void Update()
    {
        if (timeSet)
        {
            UpdateServerTime();
            SetTimeRemaining();
        }
    }

    #region Play Button
    public void PlayNinjaGolfButton()
    {
        mainMenuController.GoToCourseSelect(false);
    }
    #endregion

    #region Event Button
    public void EventButton()
    {

    }
    #endregion

    #region Offers Button
    public void OffersButton()
    {

    }
    #endregion

    #region News Button
    public void NewsButton()
    {
        mainMenuController.OpenPopupNews();
    }
    #endregion

    #region Rank Button
    public void RankButton()
    {
        mainMenuController.OpenPopupRank();
    }
    #endregion

    #region Profile Button
    public void ProfileButton()
    {

    }
    #endregion

    #region Quests Button
    public void QuestsButton()
    {

    }
    #endregion

    #region Earned Chest Button
    public void EarnedChestButton()
    {

    }
    #endregion

    #region Chest Buttons
    /// <summary>
    /// Called with a slot index and turns it into the chest's inventory index through
    /// unlockSlotsUsed.
    /// </summary>
    public void ChestButton(int chestNum)
    {
        if (!timeSet)
            return;

        currChest = unlockSlotsUsed[chestNum];
        var chest = DataStore.LocalPlayerData.Inventory.Chests[currChest].InstanceData;
        string unlocking = "false";

        try
        {
            // A chest with no CustomData makes TryGetValue throw NullReferenceException, which the
            // catch below treats as a chest not yet unlocking. A missing "Unlocking" key leaves
            // null, which Convert.ToBoolean reads as false, with the same result.
            chest.CustomData.TryGetValue("Unlocking", out unlocking);

            if (!Convert.ToBoolean(unlocking))
            {
                chestsObjs[chestNum].GetComponent<ChestSlotController>().SetUnlocking();
                StartUnlock();
            }
            else
            {
                // The chest is already unlocking, so CheckUnlocked decides between opening it and
                // showing the time left.
                CheckUnlocked();
            }
        }
        catch (NullReferenceException)
        {
            chestsObjs[chestNum].GetComponent<ChestSlotController>().SetUnlocking();
            StartUnlock();
        }
    }
    #endregion

    /// <summary>
    /// Runs once the server time is known. Every slot button is first made non-interactive, and the
    /// chests are then placed in two passes.
    /// </summary>
    private void SetChests()
    {
        int numChests = DataStore.LocalPlayerData.Inventory.Chests.Count;

        foreach (GameObject chest in chestsObjs)
            chest.GetComponent<Button>().interactable = false;

        // First pass: a chest with a saved "ChestSlot" value goes back to that slot. A missing key
        // gives null, which becomes "-1". A null CustomData throws and is only logged.
        for (int i = 0; i < DataStore.LocalPlayerData.Inventory.Chests.Count; i++)
        {
            try
            {
                string slotNumString = "-1";
                DataStore.LocalPlayerData.Inventory.Chests[i].InstanceData.CustomData.TryGetValue("ChestSlot", out slotNumString);
                int slotNum = Convert.ToInt16(slotNumString ?? "-1");

                if (slotNum != -1)
                {
                    chestsObjs[slotNum].GetComponent<ChestSlotController>().SetChestType(DataStore.LocalPlayerData.Inventory.Chests[i].InstanceData.DisplayName);
                    chestsObjs[slotNum].GetComponent<ChestSlotController>().SetImage(Resources.Load<Sprite>("Temp/ChestsIcons/" + DataStore.LocalPlayerData.Inventory.Chests[i].CatalogData.ItemId));
                    chestsObjs[slotNum].GetComponent<ChestSlotController>().SetLocked();
                    chestsObjs[slotNum].GetComponent<ChestSlotController>().SetTimeToUnlock(DataStore.LocalPlayerData.Inventory.Chests[i].CatalogData.MinutesToOpen);
                    unlockSlotsUsed[slotNum] = i;
                }
            }
            catch (NullReferenceException)
            {
                Debug.Log("Chest number " + i + " does not have a slot set.");
            }

        }

        // Second pass: each chest not yet in a slot takes the first empty one. With slots {2, -1,
        // 0, -1}, chest 1 goes to slot 1. When all four slots are full, the chest gets no slot.
        for(int i = 0; i < numChests; i ++)
        {
            bool found = false;

            for(int j = 0; j < unlockSlotsUsed.Length; j ++)
            {
                if(unlockSlotsUsed[j] == i)
                {
                    found = true;
                    break;
                }
            }

            if(!found)
            {
                int slot = -1;
                int tempNum = 0;
                for (; tempNum < unlockSlotsUsed.Length;)
                {
                    if (unlockSlotsUsed[tempNum] == -1)
                    {
                        slot = tempNum;
                        break;
                    }
                    else
                    {
                        tempNum++;
                    }
                }

                if (slot == -1)
                    continue;

                chestsObjs[slot].GetComponent<Button>().interactable = true;
                chestsObjs[slot].GetComponent<ChestSlotController>().SetChestType(DataStore.LocalPlayerData.Inventory.Chests[i].InstanceData.DisplayName);
                chestsObjs[slot].GetComponent<ChestSlotController>().SetImage(Resources.Load<Sprite>("Temp/ChestsIcons/" + DataStore.LocalPlayerData.Inventory.Chests[i].CatalogData.ItemId));
                chestsObjs[slot].GetComponent<ChestSlotController>().SetLocked();
                chestsObjs[slot].GetComponent<ChestSlotController>().SetTimeToUnlock(DataStore.LocalPlayerData.Inventory.Chests[i].CatalogData.MinutesToOpen);

                // Created before writing, so the slot can be stored on a chest that had no custom
                // data.
                if (DataStore.LocalPlayerData.Inventory.Chests[i].InstanceData.CustomData == null)
                    DataStore.LocalPlayerData.Inventory.Chests[i].InstanceData.CustomData = new Dictionary<string, string>();

                unlockSlotsUsed[slot] = i;

                // Stored locally and sent through PlayFabManager so the chest keeps this slot next
                // time.
                DataStore.LocalPlayerData.Inventory.Chests[i].InstanceData.CustomData["ChestSlot"] = slot.ToString();
                FindObjectOfType<PlayFabManager>().SetChestSlot(DataStore.LocalPlayerData.Inventory.Chests[i].InstanceData, slot);
            }
        }
    }

    /// <summary>
    /// If another chest is already unlocking, this only shows that chest's time left. Otherwise it
    /// marks the tapped chest as unlocking from the current server time.
    /// </summary>
    void StartUnlock()
    {
        if(unlockSlotTaken)
        {
            var slottedChest = DataStore.LocalPlayerData.Inventory.Chests[chestUnlocking];
            string unlockTimeInEpoch;
            slottedChest.InstanceData.CustomData.TryGetValue("UnlockedTime", out unlockTimeInEpoch);
            // The stored epoch string may have a fractional part. Only the digits before '.' are
            // parsed, so 1000.25 becomes 1000.
            DateTime startTime = TimeUtil.ConvertEpoch(Convert.ToInt64(unlockTimeInEpoch.Split('.')[0]));
            // Example: MinutesToOpen of 30 from a start T gives T+30 min. At server time T+10 the
            // popup shows 20 minutes; after T+30 it shows zero.
            DateTime chestUnlockTime = startTime.AddMinutes(slottedChest.CatalogData.MinutesToOpen);

            TimeSpan ts;

            if (chestUnlockTime < serverTime)
                ts = TimeSpan.Zero;
            else
                ts = chestUnlockTime - serverTime;

            mainMenuController.OpenPopupFinishUnlock(ts, chestUnlocking, true);

            return;
        }

        ItemInstance chest = DataStore.LocalPlayerData.Inventory.Chests[currChest].InstanceData;
        if (chest.CustomData == null)
            chest.CustomData = new Dictionary<string, string>();
        // SetTimeRemaining and CheckUnlocked read these two keys back to decide the chest's state
        // and time left.
        chest.CustomData["Unlocking"] = "true";
        chest.CustomData["UnlockedTime"] = TimeUtil.ConvertToEpoch(serverTime);

        Debug.Log(chest.CustomData["UnlockedTime"]);

        // Set at once. SetTimeRemaining rebuilds it from CustomData on the next frame.
        unlockSlotTaken = true;
        FindObjectOfType<PlayFabManager>().StartChestOpen(chest);
    }

    /// <summary>
    /// For a chest already unlocking: once the server time reaches start plus MinutesToOpen, it
    /// opens the chest screen and frees the slot. Before that, it shows the time still left.
    /// </summary>
    void CheckUnlocked()
    {
        var slottedChest = DataStore.LocalPlayerData.Inventory.Chests[currChest];

        string unlockTimeInEpoch;
        slottedChest.InstanceData.CustomData.TryGetValue("UnlockedTime", out unlockTimeInEpoch);
        DateTime startTime = TimeUtil.ConvertEpoch(Convert.ToInt64(unlockTimeInEpoch.Split('.')[0]));
        DateTime chestUnlockTime = startTime.AddMinutes(slottedChest.CatalogData.MinutesToOpen);


        if (serverTime >= chestUnlockTime)
        {
            mainMenuController.GoToChestScreen(currChest);

            // Each slot pointing at this chest is emptied so that SetTimeRemaining stops drawing
            // it.
            for (int i = 0; i < unlockSlotsUsed.Length; i++)
            {
                if (unlockSlotsUsed[i] == currChest)
                {
                    unlockSlotsUsed[i] = -1;
                    chestsObjs[i].GetComponent<ChestSlotController>().SetEmpty();
                }
            }

            return;
        }

        mainMenuController.OpenPopupFinishUnlock(chestUnlockTime - serverTime, currChest, false);

    }

    /// <summary>
    /// Called every frame after the server time arrives. Both flags are reset first and then set
    /// again from whichever slot's chest is marked unlocking, so they follow CustomData rather than
    /// earlier taps.
    /// </summary>
    private void SetTimeRemaining()
    {
        int numChests = DataStore.LocalPlayerData.Inventory.Chests.Count;

        chestUnlocking = -1;
        unlockSlotTaken = false;

        for (int i = 0; i < unlockSlotsUsed.Length; i++)
        {
           if (unlockSlotsUsed[i] != -1)
            {
                // A local variable that hides the currChest field; this loop leaves the field
                // untouched.
                int currChest = unlockSlotsUsed[i];
                ItemInstance chest = DataStore.LocalPlayerData.Inventory.Chests[currChest].InstanceData;

                try
                {
                    string unlocking = "false";
                    string unlockTime = "0";

                    chest.CustomData.TryGetValue("Unlocking", out unlocking);
                    chest.CustomData.TryGetValue("UnlockedTime", out unlockTime);

                    // Remove milliseconds & ticks as they aren't used
                    unlockTime = unlockTime.Split('.')[0];

                    DateTime startTime = TimeUtil.ConvertEpoch(Convert.ToInt64(unlockTime));
                    DateTime chestUnlockTime = startTime.AddMinutes(DataStore.LocalPlayerData.Inventory.Chests[currChest].CatalogData.MinutesToOpen);

                    if (Convert.ToBoolean(unlocking))
                    {
                        unlockSlotTaken = true;
                        chestUnlocking = unlockSlotsUsed[i];

                        TimeSpan timeLeft = chestUnlockTime - serverTime;

                        // Zero or negative time left counts as unlocked, for example 31 minutes
                        // elapsed on a 30-minute chest.
                        bool isUnlocked = timeLeft.TotalSeconds <= 0;

                        if (isUnlocked)
                        {
                            chestsObjs[i].GetComponent<ChestSlotController>().SetUnlocked();
                        }
                        else
                        {
                            chestsObjs[i].GetComponent<ChestSlotController>().SetUnlocking();
                            chestsObjs[i].GetComponent<ChestSlotController>().SetTimeRemaining(timeLeft);
                        }
                    }
                    else
                    {
                        // Not unlocking, so the slot shows the full unlock duration.
                        chestsObjs[i].GetComponent<ChestSlotController>().SetLocked();
                        chestsObjs[i].GetComponent<ChestSlotController>().SetTimeToUnlock(DataStore.LocalPlayerData.Inventory.Chests[currChest].CatalogData.MinutesToOpen);
                    }
                }
                catch (NullReferenceException)
                {
                    // Reached when CustomData is null or "UnlockedTime" is missing, because the
                    // null string's Split throws. The chest is then drawn as locked, within both
                    // bounds.
                    if (i < numChests && i < chestsObjs.Length)
                    {
                        chestsObjs[i].GetComponent<ChestSlotController>().SetLocked();
                        chestsObjs[i].GetComponent<ChestSlotController>().SetTimeToUnlock(DataStore.LocalPlayerData.Inventory.Chests[currChest].CatalogData.MinutesToOpen);
                    }
                }
                catch (IndexOutOfRangeException)
                {
                }
            }
        }
    }

    #region Server Time

    private void GetServerTime()
    {
        // A failed request does nothing, so timeSet stays false and the chest slots never respond.
        // The server time is fetched only here.
        PlayFabManager.GetServerTime(SetServerTime, () => { });
    }

    /// <summary>
    /// Sets the current server time.
    /// </summary>
    private void SetServerTime(DateTime currTime)
    {
        serverTime = currTime;
        timeSet = true;
        SetChests();
    }

    /// <summary>
    /// Simulate advancing time while game is active.
    /// </summary>
    private void UpdateServerTime()
    {
        // Adds scaled frame time, so the clock is a local estimate from the single fetch and
        // follows Time.timeScale.
        serverTime = serverTime.AddSeconds(Time.deltaTime);
    }

    #endregion

    private void CheckEnabledButtons()
    {
    }

    #region Other Stuff

    public void PlayButtonTap()
    {
        // The sound controller is optional, and the tap sound is skipped when none was found.
        if (gsc)
            gsc.PlayButtonTap();
    }
    #endregion
}
