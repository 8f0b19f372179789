// The scene table's multiplayer: the matchmaking scene and the networked player.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The lobby: a spot and a name for each of the four players, the chest that opens when the game is full
    static void Matchmaking()
    {
        var lobby = Root("MatchmakingController", typeof(MatchmakingController));
        var controller = lobby.GetComponent<MatchmakingController>();
        controller.playerLocations = new List<Transform>();
        controller.nameLocations = new List<Transform>();
        for (int i = 0; i < GamePlayerManager.PlayersPerGame; i++)
        {
            controller.playerLocations.Add(Child(lobby, "PlayerLocation" + i).transform);
            controller.nameLocations.Add(Child(lobby, "PlayerName" + i, typeof(Text)).transform);
        }
        controller.chest = Child(lobby, "Chest", typeof(Animator), typeof(MatchmakingChestController));
        controller.findingOpText = Child(lobby, "FindingOpText", typeof(Text)).GetComponent<Text>();
        Root("ImageWipe", typeof(Image), typeof(ImageWipe));
    }

    static void MultiplayerPrefabs()
    {
        Host.AddPrefab(typeof(MatchmakingController), "clientConnectionPrefab", ClientConnectionPrefab);
        Host.AddPrefab(typeof(MainMenuController), "clientConnectionPrefab", ClientConnectionPrefab);
    }

    // The connection to the game server, with the player prefab it registers for the server to spawn
    static void ClientConnectionPrefab(GameObject go)
    {
        var connection = go.AddComponent<ClientConnection>();
        var player = new GameObject("NetworkPlayer");
        player.AddComponent<NetworkIdentity>();
        player.AddComponent<NetworkPlayer>();
        connection.prefabs = new NetworkPrefabs { playerPrefab = player, otherPrefabs = new GameObject[0] };
        connection.gameServerConfig = new GameServerConfig { buildVersion = "1.0", region = Region.USEast };
    }
}
