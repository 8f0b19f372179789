/*
 * Holds a game server's settings and match bookkeeping. These are the listen address and port,
 * client and player counters, and matchmaking and game-length limits with their timers. There is
 * also a per-slot coin table sized to PlayersPerGame, a queue of player numbers and wind ranges
 * keyed by tour name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Random = System.Random;
using UnityEngine.Networking.NetworkSystem;

public class Server : MonoBehaviour
{
    public string ListenAddress;
    public int ListenPort;
    public NetworkPrefabs prefabs;

    /// <summary>
    /// Keyed by network object id with an integer count per entry.
    /// </summary>
    public Dictionary<NetworkInstanceId, int> AckBarrierCount { get; set; }

    private int clientCount;
    private int playerAddedCount;

    private string ipAddress;
    private int serverPort;
    private const string DefaultListenAddress = "0.0.0.0";
    private const float MaxGameDurationSeconds = 8 * 60; // don't allow games that have gone on for more than 8 minutes

    private const float MaxMatchmakingWaitSeconds = 8; // don't wait for more than 8 seconds to find new Players
    private bool isGameStarted;
    private bool isStartingGame;
    private float gameDuration;
    private float matchmakingDuration;
    private float waitForPlayersTimer;
    private bool isAcceptingConnections;
    /// <summary>
    /// ConcurrentQueue, so player numbers can be taken and returned from more than one thread.
    /// </summary>
    private ConcurrentQueue<int> playerNumbers;
    private int pendingJobCount;
    private const float FailsafeTimeSeconds = 20f; // 20 second failsafe

    public ServerGameState GameState { get; private set; }
    /// <summary>
    /// One entry per player slot, sized from GamePlayerManager.PlayersPerGame, and all entries
    /// start at zero.
    /// </summary>
    private int[] coinsPerPlace = new int[GamePlayerManager.PlayersPerGame];

    /// <summary>
    /// Static, so it is shared by every Server instance. Each tour name maps to a float pair, for
    /// example YellowBelt to (0, 8).
    /// </summary>
    private static Dictionary<string, Tuple<float, float>> windRangesPerTour = new Dictionary<string, Tuple<float, float>>()
        {
            {"WhiteBelt", new Tuple<float, float>(0, 2)},
            {"YellowBelt", new Tuple<float, float>(0, 8)}
        };

}
