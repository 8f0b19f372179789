/*
 * Fills a scroll list with the top ten scores for the hole selected in MainController.CourseInfo,
 * then scrolls to the local player's row. Start shows the hole name, builds the statistic key and
 * asks LeaderboardData for entries. Each nonzero score becomes a LeaderboardEntry through
 * CreatePlayerRanking, which also records the player's row as scrollTarget for the callback to
 * scroll to.
 */
using NGCore.Data;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardIntroPopup : MonoBehaviour
{
    [SerializeField] private Transform leaderboardContentParent;
    [SerializeField] private LeaderboardEntry leaderboardEntry;
    [SerializeField] private Text holeNameText;
    [SerializeField] private ScrollRect scrollRect;

    private LeaderboardData _leaderboardData;
    private RectTransform scrollTarget;

    void Start()
    {
        _leaderboardData = FindObjectOfType<LeaderboardData>();
        _leaderboardData.ClearCache();
        Hole currHole = DataStore.ResortData.Resorts.Find((NGCore.Data.Resort r) => r.ID == MainController.CourseInfo.resortID).Holes.Find(h => h.ID == MainController.CourseInfo.holeID);
        holeNameText.text = currHole.Name;
        // The key joins resort ID, hole ID and "score", so resort 2, hole 5 gives "2_5_score".
        string leaderboardKey = string.Format("{0}_{1}_score",
                                               MainController.CourseInfo.resortID,
                                               MainController.CourseInfo.holeID);

        _leaderboardData.GetLocalLeaderboardEntries(leaderboardKey, 10, entries =>
        {
            if (entries == null)
            {
                Debug.LogError("Failed to load leaderboard data");
                return;
            }

            // The displayed rank is Position plus this offset, so positions 0 and 1 show as 1 and
            // 2. Once a zero score is seen, the offset drops to 0 for the entries after it, and
            // zero scores are never listed.
            int offsetThing = 1;

            foreach (PlayerLeaderboardEntry entry in entries)
            {
                bool isPlayer = entry.PlayFabId == PlayFabManager.PlayFabId;

                if (entry.StatValue == 0)
                    offsetThing = 0;

                if(entry.StatValue != 0)
                    CreatePlayerRanking(entry.Position + offsetThing, entry.DisplayName, entry.StatValue, isPlayer);
            }

            // Set only if the player's own entry was among the listed results.
            if (scrollTarget)
            {
                // data set from script, so force layout recalc
                Canvas.ForceUpdateCanvases();
                RectTransform content = leaderboardContentParent.GetComponent<RectTransform>();
                Vector2 pos = content.anchoredPosition;
                float height = scrollTarget.sizeDelta.y;
                // Moves the content by the vertical gap between itself and the player's row,
                // measured in the scroll view's space, less half the row's height, which brings
                // that row into view.
                pos.y = scrollRect.transform.InverseTransformPoint(content.position).y - scrollRect.transform.InverseTransformPoint(scrollTarget.position).y - (height / 2);
                content.anchoredPosition = pos;
            }
        });
    }


    private void CreatePlayerRanking(int rank, string playerName, int score, bool isPlayer)
    {
        LeaderboardEntry entry = Instantiate(leaderboardEntry, leaderboardContentParent);
        entry.Rank = rank;
        entry.PlayerName = playerName;
        entry.Score = score;

        if (isPlayer)
        {
            entry.SetPlayerHighlight();
            // Kept for the scroll step at the end of the Start callback.
            scrollTarget = entry.GetComponent<RectTransform>();
        }
    }
}
