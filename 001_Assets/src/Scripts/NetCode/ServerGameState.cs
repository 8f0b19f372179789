/*
 * Tracks a server match's mode, which starts as Waiting, and a per-player state list that is
 * pre-sized to PlayersPerGame but starts empty.
 */
using System.Collections.Generic;

public class ServerGameState
{
    public NinjaGameMode CurrentMode { get; set; }
    public List<PlayerServerStateData> PlayerStates { get; set; }

    public ServerGameState()
    {
        CurrentMode = NinjaGameMode.Waiting;
        PlayerStates = new List<PlayerServerStateData>(GamePlayerManager.PlayersPerGame);
    }
}
