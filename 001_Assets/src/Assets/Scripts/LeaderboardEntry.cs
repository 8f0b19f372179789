/*
 * One row of a leaderboard list, with text for rank, name and score, a highlight colour for the
 * player's own row, and an optional high-score flare. Clear returns the row to blank with its
 * original colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardEntry : MonoBehaviour
{
    [SerializeField] private Text rank;
    [SerializeField] private Text playerName;
    [SerializeField] private Text score;
    [SerializeField] private Color playerHighlightColour;
    [SerializeField] private GameObject highScoreFlare;

    private Image backing;
    private Color defaultColour;
    public int Rank { set => rank.text = value.ToString(); }
    public string PlayerName { set => playerName.text = value; }
    public int Score { set => score.text = value.ToString(); }

    private void Awake()
    {
        // The backing colour is saved before Clear runs, so Clear can restore it after a
        // highlight, both now and later.
        backing = GetComponent<Image>();
        defaultColour = backing.color;
        Clear();
    }

    public void Clear()
    {
        rank        .text = "";
        playerName  .text = "";
        score       .text = "";
        if (highScoreFlare) highScoreFlare.SetActive(false);

        backing.color = defaultColour;
    }

    public void SetPlayerHighlight()                => backing.color = playerHighlightColour;
    public void SetNewHighScoreFlare()
    {
        if (highScoreFlare)
            highScoreFlare.SetActive(true);
    }
}
