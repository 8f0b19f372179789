/*
 * Displays one daily challenge card in a carousel. Its write-only properties format the name,
 * prize and button texts, and Update rewrites the time-left label every frame from the daily
 * challenge timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeCarrouselItem : MonoBehaviour
{
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Image biomeImage;

    [SerializeField]
    private Text firstPrize;

    [SerializeField]
    private Text secondPrize;

    [SerializeField]
    private Text timeLeftText;
    
    [SerializeField]
    private Text buttonText;

    public bool IsFreeTry
    {
        // The fee text is fixed and does not read any price.
        set { buttonText.text = value ? "Free Try!" : "Fee: 20 Gems"; }
    }

    public string Name
    {
        set { nameText.text = value;}
    }

    public string FirstPrize
    {
        set { firstPrize.text = "First Prize: " + value; }
    }
    
    public string SecondPrize
    {
        set { secondPrize.text = "Second Prize: " + value;  }
    }

    public void ButtonClick()
    {

        Debug.Log("clicky");
    }

    void Update()
    {
        // TimeRemaining is treated as seconds. Only the Hours, Minutes and Seconds components are
        // shown, zero-padded to two digits. For example, 3725 gives "Time Left: 01:02:05".
        var time = Timers.DailyChallengeTimer.TimeRemaining;
        var timeSpan = TimeSpan.FromSeconds(time);

        timeLeftText.text = string.Format("Time Left: {0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
    }
}
