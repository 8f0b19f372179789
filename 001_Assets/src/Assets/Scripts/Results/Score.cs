using UnityEngine;

static public class Score
{
    static readonly int fourMinutes = 240;
    /// <summary>
    /// Sum of the three parts. For example, par 4 in 4 strokes, 100 seconds and 3 kills gives 50 +
    /// 140 + 6 = 196.
    /// </summary>
    static public int GetTotalScore(int strokes, int par, int secondsElasped, int kills)
    {
        int strokesscore = GetStrokesScore(strokes, par);
        int timescore = GetTimeScore(secondsElasped);
        int killscore = GetEnemyScore(kills);

        return strokesscore + timescore + killscore;
    }

    static public int GetStrokesScore(int strokes, int par)
    {   // To determine if it's +1 (par), -2 or >, we do all the checks from -2 to +1 and return a specific number, otherwise we return 0
        int result = strokes - par;
        if(result == 1) { return 25; }
        if(result == 0) { return 50; }
        if(result == -1) { return 150; }
        if(result <= -2) { return 250; }

        // Two or more strokes over par scores nothing.
        return 0;
    }

    static public int GetTimeScore(int secondsPast)
    {   // If it's below 4 minutes, we return 240 minus the time past, otherwise we return 0
        // The score drops one point per second and reaches 0 at exactly 240 seconds, so there is
        // no jump at the limit.
        if(secondsPast < fourMinutes) { return fourMinutes - secondsPast; }

        return 0;
    }

    static public int GetEnemyScore(int kills)
    {   // For every enemy you kill, 2 points are added to your total score
        return kills * 2;
    }
}
