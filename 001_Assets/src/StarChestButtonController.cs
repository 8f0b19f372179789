using System;
using NGCore.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Drives the star chest button through three states: a star-progress slider, a countdown with a
/// gem reset, and ready to unlock.
/// </summary>
public class StarChestButtonController : MonoBehaviour
{
    private MainController mainController;

    [Header("References")] 
    [SerializeField] private Button starButton;
    [SerializeField] private Slider chestSlider;
    [SerializeField] private TextMeshProUGUI sliderText;
    [SerializeField] private TextMeshProUGUI timeRemainingText;
    [SerializeField] private GemResetButton gemResetButton;
    
    private bool timer;
    private float timeRem;
    private int starsToAdd;
    private int gemCostToReset;
    private bool waitingForServerResponse;
    
    // Start is called before the first frame update
    void Start()
    {
        mainController = FindObjectOfType<MainController>();
        CheckTimeRem();
    }

    // Update is called once per frame
    void Update()
    {
        // A StarChest already in the inventory overrides any timer or progress display, and this
        // is checked every frame.
        if (CheckChest())
        {
            ShowUnlock();
            return;
        }
        
        if (timer)
        {
            // Whole seconds only, so the fraction is dropped. Hours wraps at 24: a remainder of
            // 90000 s shows as 01:00:00.
            TimeSpan t = new TimeSpan(0, 0, (int)timeRem);
            timeRemainingText.text = t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
            
            timeRem -= Time.deltaTime;
            // The gem cost is recomputed every frame from the time left after this frame's
            // decrement.
            gemCostToReset = Economy.GetGemValueOfTimeSeconds(timeRem);
            gemResetButton.GemCost = gemCostToReset;
            
            // Timer Rollover
            if (timeRem <= 0)
            {
                // Rollover writes 0 back to the stored seconds, so the next CheckTimeRem takes the
                // not-started branch.
                OnTimerRollover();
            }
        }
        else
        {
            // With no timer running, the state is re-read from DataStore every frame, so star
            // counts changed elsewhere show up without a callback.
            CheckTimeRem();
        }
    }
    
    private void OnTimerRollover()
    {
        DataStore.LocalPlayerData.SecondsRemainingStarChest = 0;
        timer = false;
        ShowSlider();
    }

    private void CheckTimeRem()
    {
        timeRem = DataStore.LocalPlayerData.SecondsRemainingStarChest;
        
        
        // Time has not started
        if (timeRem <= 0)
        {
            int currentStars = DataStore.LocalPlayerData.CurrentStars;
            
            // Chest is ready
            if (currentStars >= DataStore.StarChestStarsRequired)
            {
                ShowUnlock();
            }
            else
            {
                ShowSlider();
                // Cast to float before dividing, or integer division gives 0 until the target is
                // reached. For example, 4 of 5 gives 0.8.
                chestSlider.value = (float) currentStars / DataStore.StarChestStarsRequired;
                sliderText.text = currentStars + "/" + DataStore.StarChestStarsRequired;
            }
        }
        // Timer was started
        else
        {
            ShowTime();
        }
    }

    private void ShowTime()
    {
        gemResetButton.gameObject.SetActive(true);
        timeRemainingText.gameObject.SetActive(true);
        chestSlider.gameObject.SetActive(false);
        starButton.interactable = false;
        // Only ShowTime sets timer; only OnTimerRollover clears it.
        timer = true;
    }
    
    private void ShowSlider()
    {
        gemResetButton.gameObject.SetActive(false);
        timeRemainingText.gameObject.SetActive(false);
        chestSlider.gameObject.SetActive(true);
        starButton.interactable = false;
    }
    
    private void ShowUnlock()
    {
        gemResetButton.gameObject.SetActive(false);
        timeRemainingText.gameObject.SetActive(true);
        chestSlider.gameObject.SetActive(false);
        starButton.interactable = true;
        timeRemainingText.text = "Ready For Unlock";
    }
    
    private bool CheckChest()
    {
        foreach (var chest in DataStore.LocalPlayerData.Inventory.Chests)
        {
            if (chest.InstanceData.ItemId == "StarChest")
            {
                return true;
            }
        }

        return false;
    }

    public void OpenChest()
    {
        if ((CheckChest()) && mainController)
        {
            mainController.TransitionToChestScreen(MainController.ChestType.STAR);
        }
    }
    
    public void OnGemResetButtonClicked()
    {
        // Ignores clicks while a request is pending. Both callbacks clear the flag, so a failed
        // request allows a retry.
        if (waitingForServerResponse)
        {
            return;
        }

        waitingForServerResponse = true;
        // Sends the last per-frame cost, but the local deduction below uses the cost the server
        // reports.
        CloudScriptFunctions.GemSpendResetChestTimer(MainController.ChestType.STAR, gemCostToReset, (CloudScriptFunctions.GemSpendResetChestTimerResult result) =>
        {
            waitingForServerResponse = false;
            FindObjectOfType<PlayFabManager>().AddVirtualCurrency(CurrencyType.Gems, -result.GemCost);
            OnTimerRollover();
        }, () =>
        {
            waitingForServerResponse = false;
        });
    }
}
