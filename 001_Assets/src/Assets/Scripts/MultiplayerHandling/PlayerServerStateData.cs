using UnityEngine;

/// <summary>
/// The PlayerServerStateData contains information about a player in the game.
/// </summary>
public class PlayerServerStateData
{
    public int Strokes { get; set; }
    public int NinjasKilled { get; set; }
    /// <summary>
    /// Starts as Active, the enum's zero value, until set otherwise.
    /// </summary>
    public Mode CurrentMode { get; set; }
    public NetworkPlayer NetPlayer { get; set; }
    public Vector3 BallPosition { get; set; }

    public enum Mode
    {
        Active,
        Observing
    }
}
