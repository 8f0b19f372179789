/*
 * Parses the day's challenge list from JSON and decides a player's prize after a hole.
 * GetDailyChallengeResult reads the local player's current challenge from DataStore, finds that
 * challenge's resort and hole in DataStore.ResortData, and compares the stroke count from the
 * given stats with the hole's par.
 */
using Newtonsoft.Json;
using NGCore.Data;
using System.Collections.Generic;
using UnityEngine;

public class DailyChallengeData
{
    #region Constants

    public const string DailyChallengeDataKey = "DailyChallengeData";
    public const string CurrentDailyChallengeKey = "CurrentDailyChallenge";

    #endregion

    #region Public Members

    public enum DailyChallengePrizeResult
    {
        FirstPrize,
        SecondPrize,
        Nothing
    }

    /// <summary> Collection of DailyChallenges </summary>
    public List<NGCore.DailyChallenge.DailyChallenge> DailyChallenges { get; private set; }

    #endregion

    #region Public Functions

    /// <summary> Create DailyChallengeData from a json text. </summary>
    public static DailyChallengeData CreateFromJson(string json)
    {
        return new DailyChallengeData
        {
            DailyChallenges = JsonConvert.DeserializeObject<List<NGCore.DailyChallenge.DailyChallenge>>(json),
        };
    }

    /// <summary> Gets the result of completing the daily challenge. </summary>
    public static DailyChallengePrizeResult GetDailyChallengeResult(GameStatsController stats)
    {
        NGCore.DailyChallenge.DailyChallenge currentChallenge = DataStore.LocalPlayerData.DailyChallenge;

        // Only MakePar objectives are scored here; every other objective type falls through to
        // Nothing.
        if (currentChallenge.ObjectiveType == NGCore.DailyChallenge.DailyChallengeObjective.MakePar)
        {
            int strokes = stats.Strokes;
            // Both the resort ID and the hole ID of the current challenge must exist in the resort
            // data for this lookup to yield a hole.
            Hole hole = DataStore.ResortData.Resorts.Find(r => r.ID == currentChallenge.ResortID).Holes.Find(h => h.ID == currentChallenge.HoleID);
            int par = hole.Par;

            // Under par earns first prize and exactly par earns second; on a par 4, 3 strokes
            // gives FirstPrize, 4 gives SecondPrize and 5 gives Nothing.
            if (strokes < par)
            {
                return DailyChallengePrizeResult.FirstPrize;
            }
            else if (strokes == par)
            {
                return DailyChallengePrizeResult.SecondPrize;
            }
        }

        return DailyChallengePrizeResult.Nothing;
    }

    #endregion
}
