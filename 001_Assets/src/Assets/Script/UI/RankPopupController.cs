/*
 * Runs the leaderboard popup, which has one tab per course. Start selects the first tab.
 * TabClicked ignores a repeat click on the selected tab or any click while a load is pending,
 * recolours the tabs, and requests entries for the tab's LeaderboardKey from LeaderboardData,
 * passing 20. When the result arrives, the rows are cleared and rebuilt. Zero-score entries are
 * skipped and move later ranks up. The local player's row is highlighted, and it is flagged as a
 * new best when it beats the snapshot score. The shared waitingForDataLoad flag keeps requests
 * from overlapping.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class RankPopupController : MonoBehaviour
{
    public GameObject playerRankingPrefab;
    public Transform content;

    [SerializeField]
    private Button[] courseTabButtons;

    private bool waitingForDataLoad = false;

    private LeaderboardData leaderboardData;
    /// <summary>
    /// Rows are keyed by the rank shown, so a second entry at the same rank updates the existing
    /// row instead of adding one.
    /// </summary>
    private Dictionary<int, LeaderboardEntry> leaderboardEntries = new Dictionary<int, LeaderboardEntry>();

    private Button selectedButton;

    private void Start()
    {
        leaderboardData = FindObjectOfType<LeaderboardData>();

        TabClicked(courseTabButtons[0]);
    }

    private void CreatePlayerRanking(int rank, string playerName, int score, bool isPlayer, bool isNewBest)
    {
        // Grab existing prefab if this row already exist.
        LeaderboardEntry leaderboardEntry;
        if (leaderboardEntries.ContainsKey(rank))
        {
            leaderboardEntry = leaderboardEntries[rank];
        }
        // Create the prefab
        else
        {
            leaderboardEntry = Instantiate(playerRankingPrefab, content).GetComponent<LeaderboardEntry>();
            leaderboardEntries.Add(rank, leaderboardEntry);
        }

        // Update the data
        leaderboardEntry.Rank = rank;
        leaderboardEntry.PlayerName = playerName;
        leaderboardEntry.Score = score;


        if (isPlayer)
        {
            leaderboardEntry.SetPlayerHighlight();

            if (isNewBest)
            {
                leaderboardEntry.SetNewHighScoreFlare();
            }
        }
    }

    private void ClearLeaderboardDisplay()
    {
        foreach (var entry in leaderboardEntries)
        {
            entry.Value.Clear();
        }

        leaderboardEntries.Clear();

        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // fixed during this loop, and every child is removed.
        for (int i = 0; i < content.childCount; ++i)
        {
            Destroy(content.GetChild(i).gameObject);
        }
    }

    private void UpdateTabColours(Button selectedTab, Button[] tabGroup)
    {
        foreach (Button btn in tabGroup)
        {
            if (btn == selectedTab)
            {
                btn.image.color = btn.colors.pressedColor;
            }
            else
            {
                btn.image.color = btn.colors.normalColor;
            }
        }
    }

    private void OnTabClicked(string key)
    {
        if (waitingForDataLoad)
        {
            return;
        }

        waitingForDataLoad = true;

        leaderboardData.GetLocalLeaderboardEntries(key, 20,
            (List<PlayerLeaderboardEntry> result) =>
            {
                // A null result counts as a failed load. The flag is reset so that another tab
                // click can try again.
                if (result == null)
                {
                    waitingForDataLoad = false;
                    Debug.LogError("Failed to load leaderboard data for " + key);
                    return;
                }

                waitingForDataLoad = false;
                ClearLeaderboardDisplay();

                var snapshotScore = leaderboardData.GetSnapshotScore(key);

                // Rows are numbered from Position plus this offset, and each zero score lowers the
                // offset by one. For entries at positions 0, 1 and 2 scoring 50, 0 and 30, the
                // first shows rank 1, the second is skipped, and the third shows rank 2 + 0 = 2.
                int positionOffset = 1;

                foreach (PlayerLeaderboardEntry entry in result)
                {
                    var isPlayer = entry.PlayFabId == PlayFabManager.PlayFabId;
                    bool personalBest = false;

                    // The local player's row counts as a new best when a snapshot exists and
                    // either the snapshot value is 0 or the current value is higher.
                    if (isPlayer && snapshotScore != null &&
                        (snapshotScore.StatValue == 0 ||
                        entry.StatValue > snapshotScore.StatValue))
                    {
                        personalBest = true;
                    }

                    if (entry.StatValue == 0)
                    {
                        positionOffset--;
                    }

                    if (entry.StatValue != 0)
                    {
                        CreatePlayerRanking(entry.Position + positionOffset, entry.DisplayName, entry.StatValue, isPlayer, personalBest);
                    }
                }
            });
    }

    public void TabClicked(Button source)
    {
        // Disable duplicate calls.
        if (selectedButton == source || waitingForDataLoad)
        {
            return;
        }

        // The selection is stored before the load starts, so a load that fails still leaves this
        // tab marked as selected.
        selectedButton = source;

        // Change display color.
        UpdateTabColours(source, courseTabButtons);

        // Each tab button must carry a LeaderboardCourseTab, which supplies the key for the
        // request.
        var leaderboardCourseTab = source.gameObject.GetComponent<LeaderboardCourseTab>();
        OnTabClicked(leaderboardCourseTab.LeaderboardKey);
    }
}
