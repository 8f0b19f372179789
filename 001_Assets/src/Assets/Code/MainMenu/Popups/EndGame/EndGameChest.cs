/*
 * Animates the end-game chest panel in two phases, first the enemy chest and then the star chest,
 * driven by animation events. The slideIn and slideOut counters track the phase (0 for enemy, 1
 * for star), and after each slide finishes the EndGameController is told to continue. IncEnemy and
 * IncStar count up from the chest's previous value and slide the panel out once the game's totals
 * are reached. A chest whose timer is still running shows a live countdown in Update instead of a
 * progress bar.
 */
using NGCore;
using NGCore.Data;
using PlayFab;
using PlayFab.ClientModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EndGameChest : MonoBehaviour
{
    public EndGameController endGameController;
    
    [Header("References")]
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private Slider slider;
    [SerializeField]
    private TextMeshProUGUI sliderText;
    [SerializeField]
    private Image chestImage;
    [Header("Sprites")]
    [SerializeField]
    private Sprite starChestSprite;
    [SerializeField]
    private Sprite enemyChestSprite;

    private int numberOfEnemies;
    private int numberOfStars;
    private int slideIn;
    private int slideOut;
    private bool updateEnemyTime;
    private bool updateStarTime;


    public void SlideIn() //Called in animation clip
    {
        // With no enemies killed, both counters jump to 1, so this same call sets up the star
        // chest and the enemy phase never shows.
        if (endGameController.EnemiesKilled == 0 && slideIn == 0) //Skip the enemy chest's slideIn and slideOut since it has nothing in it
        {
            slideIn++;
            slideOut++;
        }

        if (slideIn == 0)
        {
            SetupEnemyChest(endGameController.EnemyChest.prevValue);
        }
        else if (slideIn == 1)
        {
            SetupStarChest(endGameController.StarChest.prevValue);
        }

        anim.SetBool("In", true);
    }

    public void SlideOut() //Called in animation clip
    {
        anim.SetBool("In", false);
    }

    public void SlideInFinished() //Called in animation clip
    {
        // This runs before slideIn is incremented, so 0 means the enemy chest has just arrived and
        // 1 means the star chest has.
        if (slideIn == 0)
        {
            endGameController.ChestSlideFinished();
        }
        else if(slideIn == 1)
        {
            //Starts the star numbers
            endGameController.StartStars();
        }
        slideIn++;
    }

    public void SlideOutFinished() //Called in animation clip
    {
        // Only the first slide-out, the enemy chest's, starts the next slide-in, so the panel ends
        // after the star chest leaves.
        if (slideOut == 0) //Slides in the star chest after the enemy chest
        {
            SlideIn();
        }
        slideOut++;
    }

    public void IncEnemy() //This increases the counter for enemies
    {
        numberOfEnemies++;
        // The display counts up from the chest's previous value. For example, prevValue 10 and a
        // third call show 13.
        SetupEnemyChest(endGameController.EnemyChest.prevValue + numberOfEnemies);
        if (numberOfEnemies == endGameController.EnemiesKilled)
        {
            SlideOut();
        }
    }

    public void IncStar() //This increases the counter for stars
    {
        numberOfStars++;
        SetupStarChest(endGameController.StarChest.prevValue + numberOfStars);
        if (numberOfStars == endGameController.ParStars)
        {
            SlideOut();
        }
    }

    private void SetupEnemyChest(int numberOfEnemies)
    {
        chestImage.sprite = enemyChestSprite;
        var time = endGameController.EnemyChestTimeRem;
        // The shown count is capped at 100 enemies, and the star chest caps its count at 10.
        if (numberOfEnemies > 100)
        {
            numberOfEnemies = 100;
        }

        // With no time remaining, the bar shows progress. For example, 30 enemies with 50 required
        // gives "30/50" and a slider value of 0.6. Otherwise, Update takes over with the enemy
        // countdown.
        if (time <= 0)
        {
            var percent = (float)numberOfEnemies / DataStore.EnemyChestEnemiesRequired;
            sliderText.text = numberOfEnemies + "/" + DataStore.EnemyChestEnemiesRequired;
            slider.value = percent;
        }
        else
        {
            updateStarTime = false;
            updateEnemyTime = true;
        }
    }

    private void SetupStarChest(int numberOfStars)
    {
        chestImage.sprite = starChestSprite;
        var time = endGameController.StarChestTimeRem;
        if (numberOfStars > 10)
        {
            numberOfStars = 10;
        }

        if (time <= 0)
        {
            var percent = (float)numberOfStars / DataStore.StarChestStarsRequired;
            sliderText.text = numberOfStars + "/" + DataStore.StarChestStarsRequired;
            slider.value = percent;
            updateEnemyTime = false;
        }
        else
        {
            updateStarTime = true;
            updateEnemyTime = false;
        }
    }

    private string SecondsToTime(float time)
    {
        var timeSpan = System.TimeSpan.FromSeconds(time);
        // Only the Hours, Minutes and Seconds components are formatted. For example, 3725 seconds
        // gives "01:02:05".
        var formattedString = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
        return formattedString;
    }
    
    private void Update()
    {
        if (updateStarTime)
        {
            var time = endGameController.StarChestTimeRem;
            sliderText.text = SecondsToTime(time);
            // The slider gets the raw seconds remaining, so how it fills depends on the slider's
            // configured range.
            slider.value = time;
        }

        if (updateEnemyTime)
        {
            var time = endGameController.EnemyChestTimeRem;
            sliderText.text = SecondsToTime(time);
            slider.value = time;
        }
    }
}
