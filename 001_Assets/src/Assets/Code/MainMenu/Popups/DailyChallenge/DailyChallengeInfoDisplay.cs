/*
 * Shows the current daily challenge: an objective built from the challenge name and its hole, a
 * prize name made readable, and a global leaderboard. On Start it clears the cached leaderboard,
 * requests the DailyChallengeScore entries, and instantiates one LeaderboardEntry row per entry
 * with a nonzero score, highlighting the local player's row.
 */
using System.Text;
using NGCore.DailyChallenge;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PlayFab.ClientModels;

public class DailyChallengeInfoDisplay : MonoBehaviour
{
    [SerializeField]
    private Transform leaderboardContentParent;

    [SerializeField]
    private LeaderboardEntry leaderboardEntry;

    [SerializeField]
    private TextMeshProUGUI objectiveText;

    [SerializeField]
    private TextMeshProUGUI prizeText;

    private const string DailyChallengeLeaderboardKey = "DailyChallengeScore";

    private LeaderboardData _leaderboardData;
    /// <summary>
    /// Inserts a space before every capital letter except the first. For example, "AbcDef" becomes
    /// "Abc Def", and consecutive capitals are split one by one, so "AB" becomes "A B".
    /// </summary>
    private string AddSpaceBetweenWords(string source)
    {
        var result = new StringBuilder(source.Length);

        for (var i = 0; i < source.Length; i++)
        {
            if (i > 0 && char.IsUpper(source[i]))
                result.Append(' ');

            result.Append(source[i]);
        }

        return result.ToString();
    }

    void Start()
    {
        var currentChallenge = DataStore.LocalPlayerData.DailyChallenge;

        // The resort is found by the challenge's ResortID, and the hole is found by HoleID within
        // that resort.
        var hole = DataStore.ResortData.Resorts.Find(r => r.ID == currentChallenge.ResortID).Holes.Find(h => h.ID == currentChallenge.HoleID);
        objectiveText.text = currentChallenge.Name + " on " + hole.Name;
        prizeText.text = AddSpaceBetweenWords(currentChallenge.FirstRewardID);

        _leaderboardData = FindObjectOfType<LeaderboardData>();
        // The cache is cleared first so the request below fetches fresh standings instead of
        // earlier results.
        _leaderboardData.ClearCache();

        _leaderboardData.GetGlobalLeaderboardEntries(DailyChallengeLeaderboardKey, entries => {
            if (entries == null)
            {
                Debug.LogError("Failed to load daily challenge leaderboard data");
                return;
            }
            // Rank is Position plus this counter, which starts at 1 and drops by one for each
            // zero-score entry seen so far. For example, positions 0, 1 and 2, with a score of 0
            // only at position 0, give ranks 1 and 2 to the other two, and the zero entry is not
            // drawn.
            var playerNegativeScoreCount = 1;
            foreach (PlayerLeaderboardEntry entry in entries)
            {
                var isPlayer = entry.PlayFabId == PlayFabManager.PlayFabId;
                if (entry.StatValue == 0)
                {
                    playerNegativeScoreCount--;
                }
                if (entry.StatValue != 0)
                {
                    CreatePlayerRanking(entry.Position + playerNegativeScoreCount, entry.DisplayName, entry.StatValue, isPlayer);
                }
            }
        });
    }
    
    private void CreatePlayerRanking(int rank, string playerName, int score, bool isPlayer)
    {
        var entry = GameObject.Instantiate(leaderboardEntry, leaderboardContentParent);
        entry.Rank = rank;
        entry.PlayerName = playerName;
        entry.Score = score;
        if (isPlayer)
        {
            entry.SetPlayerHighlight();
        }
    }
}
