using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

// A player carried over the network. Its CallCmd* senders reach the server, which relays the command to the
// clients where this player is remote.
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
            Bots.Clear();
            DisplayName = PlayFabManager.DisplayName;
            PlayFabId = PlayFabManager.PlayFabId;
            CurrentSkinName = DataStore.LocalPlayerData.Inventory.CurrentSkin?.CatalogData.ItemId ?? "NinjaMale";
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
        Relay("CmdAttack", new object[] { heading }, player => player.RunningBehavior.RemotePlayerAttack(heading));
    }

    public void CallCmdJump()
    {
        Relay("CmdJump", new object[0], player => player.RunningBehavior.Jump());
    }

    public void CallCmdSyncTransform(Vector3 position, Vector3 rotation)
    {
        Relay("CmdSyncTransform", new object[] { position, rotation }, player => player.GetComponentInChildren<TransformSync>().Sync(position, rotation), 1);
    }

    public void CallCmdHitBall(Vector3 ballPosition, float power, float hookSlice)
    {
        Relay("CmdHitBall", new object[] { ballPosition, power, hookSlice }, player =>
        {
            player.Ball.SetLocation(ballPosition);
            player.GolfController.StartShot(power, hookSlice);
        });
    }

    public void CallCmdSetClub(string clubId)
    {
        Relay("CmdSetClub", new object[] { clubId }, player =>
        {
            if (DataStore.ClubCatalog.TryGetItemById(clubId, out var club))
            {
                player.GolfController.SetObservedClub(club);
            }
        });
    }

    public void CallCmdSendChat(GolfChatController.Emotes emote)
    {
        Relay("CmdSendChat", new object[] { emote }, player => FindObjectOfType<GolfChatController>()?.OpTalk(emote));
    }

    public void CallCmdSetPlayerStatsData(int strokes, int ninjasKilled, int coinsCollected)
    {
        SetStats("CmdSetPlayerStatsData", new object[] { strokes, ninjasKilled, coinsCollected }, strokes, ninjasKilled, coinsCollected);
    }

    public void CallCmdSetGameStats(int strokes, int ninjasKilled, int coinsCollected, float ballTraveled)
    {
        SetStats("CmdSetGameStats", new object[] { strokes, ninjasKilled, coinsCollected, ballTraveled }, strokes, ninjasKilled, coinsCollected);
    }

    private void SetStats(string command, object[] args, int strokes, int ninjasKilled, int coinsCollected)
    {
        Relay(command, args, player =>
        {
            player.GameStats.Strokes = strokes;
            player.GameStats.NinjasKilled = ninjasKilled;
            player.GameStats.CoinsCollected = coinsCollected;
        });
    }

    public void CallCmdNotifyGameEnd(int place)
    {
        PlayerState = PlayerGameState.Observing;
        SendCommand("CmdNotifyGameEnd", 0, new object[] { place }, () => { });
    }

    public void CallCmdSendAck()
    {
        SendCommand("CmdSendAck", 0, new object[0], () => { });
    }
    #endregion

    // Sent by the server when it seats this player
    public void RpcSetPlayerNumber(int playerNumber)
    {
        PlayerNumber = playerNumber;
    }

    // Sent by the server to this client's player when a bot takes a seat in the game
    public void RpcAddBot(string displayName, int playerNumber, string skinName)
    {
        Bots.Add(new BotPlayer.BotSyncData { DisplayName = displayName, PlayerNumber = playerNumber, CurrentSkinName = skinName });
        EventManager.SendHasOpponentPlayerData(new PlayerSyncData { DisplayName = displayName, PlayerNumber = playerNumber, PlayFabId = "Bot" + playerNumber, CurrentSkinName = skinName });
    }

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

    // The server relays a command to the other clients: there this player is remote
    private void Relay(string command, object[] args, Action<GamePlayer> onRemote, int channel = 0)
    {
        SendCommand(command, channel, args, () =>
        {
            var player = GamePlayerManager.GetGamePlayer(PlayerNumber);
            if (player != null)
            {
                onRemote(player);
            }
        });
    }
}
