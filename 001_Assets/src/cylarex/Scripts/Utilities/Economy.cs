/*
 * Converts seconds to gems: 61 s rounds up to 2 minutes, which gives 0.4, rounded up to 1 gem.
 */
using UnityEngine;

public static class Economy
{
    public static readonly float GemsPerMinute = 0.2f;

    public static int GetGemValueOfTimeSeconds(float seconds)
    {
        return Mathf.CeilToInt(Mathf.CeilToInt(seconds/60f) * GemsPerMinute);
    }
}
