/*
 * Connects a Unity client to a game server, taking the address either from PlayFab matchmaking or
 * from the command line or inspector fields. Start chooses the path, and both paths end in
 * Connect. Matchmaking fills ServerIpAddress, ServerPort, LobbyId and MatchmakingAuthTicket before
 * Connect reads the address and port. Once connected, the client marks itself ready and asks the
 * server to add a player. A disconnect is reported through EventManager, and quitting shuts the
 * client down.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;

public class ClientConnection : MonoBehaviour
{
	/// <summary>
	/// Fallback address, used only when matchmaking is off and the command line lacks a non-empty
	/// IP or a positive port.
	/// </summary>
	public string ServerAddress;	// The server IP address
	public int Port;				// The server port number

    /// <summary>
    /// Address Connect actually uses, set by Start or by the matchmaking result.
    /// </summary>
    public string ServerIpAddress { get; set; }
    public int ServerPort { get; set; }

	public NetworkPrefabs prefabs;				// The list of prefabs NetworkIdentity to spawn --- drag the asset from the Project panel here
	private NetworkClient client;				// A Networking Client object to use for our API calls
	private static ClientConnection _instance;	// A reference to this object

    public GameServerConfig gameServerConfig;
    public string MatchmakingAuthTicket { get; set; }

    public string LobbyId { get; set; }
    /// <summary>
    /// Set true once matchmaking starts; while it is false, CancelMatchmaking does nothing.
    /// </summary>
    public bool CanCancelMatchmakingSearch { get; set; }

	private void Start()
	{
		if(CommandLineArgs.UsePlayFabGameServer)
		{
            FindGame();
		}
		else
		{ 
			// If the player specified in command line an ip address and port then use that
			if(!String.IsNullOrEmpty(CommandLineArgs.IpAddress) && CommandLineArgs.Port > 0)
			{
				// Reached only with a non-empty IP and a port above 0, so sources are never mixed:
				// an IP given with port 0 takes both values from the inspector.
				ServerPort = CommandLineArgs.Port;
				ServerIpAddress = CommandLineArgs.IpAddress;
			} else 
			{
				ServerPort = Port;
				ServerIpAddress = ServerAddress;
			}

			Connect();
		}		
	}

    private void FindGame()
    {
        CanCancelMatchmakingSearch = true;
        var request = new MatchmakeRequest { BuildVersion = gameServerConfig.buildVersion, GameMode = MainController.SelectedTourName, Region = gameServerConfig.region };

        PlayFabClientAPI.Matchmake(request, result =>
        {
            // Any status other than Complete stops here and signals cancellation instead of
            // connecting.
            if (result.Status != MatchmakeStatus.Complete)
            {
                Debug.Log(string.Format("Problem finding match: {0}", result.Status));
                EventManager.SendCancelMatchmaking();
                return;
            }

            // A missing port becomes 0.
            ServerPort = result.ServerPort.GetValueOrDefault();
            ServerIpAddress = result.ServerIPV4Address;
            LobbyId = result.LobbyID;
            MatchmakingAuthTicket = result.Ticket;

            Debug.LogFormat(string.Format("GameID: {0}, Server IP: {1}, Server Port: {2}", LobbyId, ServerIpAddress, ServerPort));

            Connect();
        }, error =>
        {
            Debug.LogError("Failed to matchmake: " + error.ErrorMessage);
            EventManager.SendCancelMatchmaking();
        });
    }

    public void CancelMatchmaking() {
        if(this.CanCancelMatchmakingSearch == false)
            return;

        EventManager.SendCancelMatchmaking();
    }

    public void Connect()
    {
        ConnectionConfig config = new ConnectionConfig();
        // Channels get indices 0, 1 and 2 in the order they are added.
        config.AddChannel(QosType.ReliableSequenced);
        config.AddChannel(QosType.Unreliable);
        config.AddChannel(QosType.ReliableStateUpdate);

        Debug.LogFormat("Client attempting to connect to server {0}:{1}", ServerIpAddress, ServerPort);
        client = new NetworkClient();
        // Allows at most 2 connections for this client.
        client.Configure(config, 2);
        client.RegisterHandler(MsgType.Connect, OnClientConnect);
        client.RegisterHandler(MsgType.Disconnect, OnClientDisconnect);
        client.RegisterHandler(MsgType.Error, OnClientError);

        // Prefabs are registered before connecting so that spawn messages from the server can be
        // matched to them.
        ClientScene.RegisterPrefab(prefabs.playerPrefab);

        foreach (GameObject prefab in prefabs.otherPrefabs)
        {
            ClientScene.RegisterPrefab(prefab);			
        }

        client.Connect(ServerIpAddress, ServerPort);
    }

	public void Disconnect()
	{
        if (client != null)
        {
            Debug.Log("Disconnecting!");
            client.Disconnect();
            client.Shutdown();
            // Clearing the field makes later calls, such as the one from OnApplicationQuit, do
            // nothing.
            client = null;
        }
	}

	private void OnClientConnect(NetworkMessage msg)
	{
		Debug.LogFormat("Client has connected to server {0}:{1}", ServerIpAddress, ServerPort);

        EnterGame();
    }

    private void EnterGame()
    {
        // The connection is marked ready before AddPlayer requests player controller 0.
        ClientScene.Ready(client.connection);
        if (ClientScene.AddPlayer(0))
        {
            Debug.Log("Send AddPlayer message to server");
        }
        else
        {
            Debug.Log("Failed to AddPlayer");
        }
    }

    private void OnClientDisconnect(NetworkMessage msg)
	{
		Debug.Log("Client has disconnected from server");
		EventManager.SendServerConnectionClosed();
	}

	private void OnClientError(NetworkMessage msg)
	{
		Debug.Log("Client error: " + msg);
    }

    void OnApplicationQuit()
    {
        Disconnect();
    }
}
