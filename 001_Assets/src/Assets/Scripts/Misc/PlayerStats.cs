/*
 * A mutable record of one player's name and counts of strokes, ninjas killed, coins and ball
 * distance; the constructor leaves FinalScore at 0 until it is assigned.
 */
using UnityEngine;
using PlayFab.ClientModels;

public class PlayerStats
{
    public string Name;
    public int Strokes;
    public int NinjasKilled;
    public int CoinsCollected;
    public float BallTraveled;
    public int FinalScore { get; set; }

    public PlayerStats(string name, int strokes, int ninjasKilled, int coinsCollected, float ballTraveled)
    {
        Name = name;
        Strokes = strokes;
        NinjasKilled = ninjasKilled;
        CoinsCollected = coinsCollected;
        BallTraveled = ballTraveled;
    }
}
