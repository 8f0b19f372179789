using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

// A player carried over the network. Its CallCmd* senders reach the server, which records what it keeps
// and relays the command to the clients where this player is remote.
public class NetworkPlayer : NetworkBehaviour
{
    public enum PlayerGameState
    {
        Waiting,
        Golfing,
        Running,
        Observing
    }

    [Serializable]
    public class PlayerSyncData
    {
        public string DisplayName;
        public int PlayerNumber;
        public string PlayFabId;
        public string CurrentSkinName;
    }

    public static NetworkPlayer LocalNetworkPlayer { get; private set; }

    // The bots the server added to fill the game
    public static List<BotPlayer.BotSyncData> Bots { get; } = new List<BotPlayer.BotSyncData>();

    // Set by the server
    public int PlayerNumber = -1;
    public string DisplayName;
    public string PlayFabId;
    public string CurrentSkinName;
    public PlayerGameState PlayerState;

    private void Start()
    {
        if (isLocalPlayer)
        {
            LocalNetworkPlayer = this;
        }
        else
        {
            EventManager.SendHasOpponentPlayerData(new PlayerSyncData { DisplayName = DisplayName, PlayerNumber = PlayerNumber, PlayFabId = PlayFabId, CurrentSkinName = CurrentSkinName });
        }
    }

    private void OnDestroy()
    {
        if (LocalNetworkPlayer == this)
        {
            LocalNetworkPlayer = null;
        }
        else if (!string.IsNullOrEmpty(PlayFabId))
        {
            EventManager.SendRemoveLobbyPlayer(PlayFabId);
        }
    }

    #region Commands
    public void CallCmdAttack(Vector3 heading)
    {
        Relay(player => player.RunningBehavior.RemotePlayerAttack(heading));
    }

    public void CallCmdJump()
    {
        Relay(player => player.RunningBehavior.Jump());
    }

    public void CallCmdSyncTransform(Vector3 position, Vector3 rotation)
    {
        Relay(player => player.GetComponentInChildren<TransformSync>().Sync(position, rotation));
    }

    public void CallCmdHitBall(Vector3 ballPosition, float power, float hookSlice)
    {
        Record(state => state.BallPosition = ballPosition);
        Relay(player =>
        {
            player.Ball.SetLocation(ballPosition);
            player.GolfController.StartShot(power, hookSlice);
        });
    }

    public void CallCmdSetClub(string clubId)
    {
        Relay(player =>
        {
            if (DataStore.ClubCatalog.TryGetItemById(clubId, out var club))
            {
                player.GolfController.SetObservedClub(club);
            }
        });
    }

    public void CallCmdSendChat(GolfChatController.Emotes emote)
    {
        Relay(player => FindObjectOfType<GolfChatController>()?.OpTalk(emote));
    }

    public void CallCmdSetPlayerStatsData(int strokes, int ninjasKilled, int coinsCollected)
    {
        Record(state =>
        {
            state.Strokes = strokes;
            state.NinjasKilled = ninjasKilled;
        });
        Relay(player =>
        {
            player.GameStats.Strokes = strokes;
            player.GameStats.NinjasKilled = ninjasKilled;
            player.GameStats.CoinsCollected = coinsCollected;
        });
    }

    public void CallCmdSetGameStats(int strokes, int ninjasKilled, int coinsCollected, float ballTraveled)
    {
        CallCmdSetPlayerStatsData(strokes, ninjasKilled, coinsCollected);
    }

    public void CallCmdNotifyGameEnd(int place)
    {
        Record(state => state.CurrentMode = PlayerServerStateData.Mode.Observing);
        PlayerState = PlayerGameState.Observing;
    }

    public void CallCmdSendAck()
    {
        var server = FindObjectOfType<Server>();
        if (server && server.AckBarrierCount != null)
        {
            server.AckBarrierCount.TryGetValue(netId, out int acks);
            server.AckBarrierCount[netId] = acks + 1;
        }
    }
    #endregion

    // Sent by the server when this player's turn switches between golf and running
    public void RpcSetPlayerState(PlayerGameState state)
    {
        PlayerState = state;

        if (state == PlayerGameState.Golfing)
        {
            EventManager.SendSwitchToGolf();
        }
        else if (state == PlayerGameState.Running)
        {
            EventManager.SendSwitchToRunning();
        }
    }

    // What the server keeps about this player
    private void Record(Action<PlayerServerStateData> update)
    {
        var server = FindObjectOfType<Server>();
        var state = server && server.GameState != null ? server.GameState.PlayerStates.Find(s => s.NetPlayer == this) : null;
        if (state != null)
        {
            update(state);
        }
    }

    // The server relays a command to the other clients: there this player is remote
    private void Relay(Action<GamePlayer> onRemote)
    {
        var player = GamePlayerManager.GetGamePlayer(PlayerNumber);
        if (!isLocalPlayer && player != null)
        {
            onRemote(player);
        }
    }
}
