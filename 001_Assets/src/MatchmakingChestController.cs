/*
 * Passes the chest's Open and Close calls on to the assigned MatchmakingController, which runs the
 * coin and jump-out sequence.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class MatchmakingChestController : MonoBehaviour
{
    [Header("References")] 
    public MatchmakingController matchmakingController;

    public void Open()
    {
        matchmakingController.ChestOpened();
    }

    public void Close()
    {
        matchmakingController.ChestClosed();
    }
}
