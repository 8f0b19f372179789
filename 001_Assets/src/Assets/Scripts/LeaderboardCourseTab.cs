/*
 * Holds one leaderboard key set in the Inspector and exposes it read-only.
 */
using PlayFab;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardCourseTab : MonoBehaviour
{
    [SerializeField] private string leaderboardKey;
    public string LeaderboardKey => leaderboardKey;
}
