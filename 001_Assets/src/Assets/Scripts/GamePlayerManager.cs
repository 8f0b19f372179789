/*
 * Creates and tracks the GamePlayer instances for a match and exposes them through static lookups.
 * Awake registers the singleton, keeps it across scene loads and spawns one player in
 * single-player, or one per network player plus one per bot in multiplayer. The Start coroutine
 * waits a frame, initialises spawn locations and puts every player into golf mode. It also listens
 * for mode change requests through EventManager while enabled.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class GamePlayerManager : MonoBehaviour
{
	[SerializeField] GamePlayer _gamePlayerPrefab;

	/// <summary>
	/// Set in Awake and never cleared here, so the static getters keep pointing at this object
	/// until another manager's Awake replaces it.
	/// </summary>
	static GamePlayerManager _instance;

	List<GamePlayer> _gamePlayers;

	public List<GamePlayer> GamePlayers { get { return _gamePlayers; } }
	/// <summary>
	/// Returns null before Awake has run; in multiplayer it returns the player whose network object
	/// is local, or null if none matches.
	/// </summary>
	public static GamePlayer LocalPlayer
	{
		get
		{
			if (_instance == null || _instance._gamePlayers == null) return null;

			if (!CommandLineArgs.IsMultiplayer)
			{
				// Single-player always has exactly one player at index 0.
				return _instance._gamePlayers[0];
			}
			else
			{
				return _instance._gamePlayers.Find((player) => player.NetworkPlayer != null && player.NetworkPlayer.isLocalPlayer);
			}
		}
	}

	public static readonly int PlayersPerGame = 4;

	public static GamePlayer GetGamePlayer(int playerNumber)
	{
		if (_instance == null || _instance._gamePlayers == null) return null;

		// Matches on the player number stored on each golf controller, not on list position, since
		// networked numbers need not follow spawn order.
		return _instance._gamePlayers.Find((gp) => gp.GetPlayerNumber() == playerNumber);
	}

	/// <summary>
	/// Forces every player's drop-dead timer so all players end together.
	/// </summary>
	public static void NotifyGameOver()
	{
		if (_instance == null || _instance._gamePlayers == null) 
		{
			Debug.Log("Instance or players were null");
			return;
		}

		foreach (var player in _instance._gamePlayers)
		{
			player.GolfController.ForceDropDeadTimer();
		}
	}

	void Awake()
	{
		_instance = this;
		// Keeps the manager and its child players alive across scene loads.
		DontDestroyOnLoad(_instance);

		var networkPlayers = FindObjectsOfType<NetworkPlayer>();
		var botSyncData = NetworkPlayer.Bots;
		// Humans come first, then bots; for example 2 network players and 2 bots give count 4.
		int count = CommandLineArgs.IsMultiplayer ? networkPlayers.Length + botSyncData.Count : 1;

		_gamePlayers = new List<GamePlayer>(count);

		for (int i = 0; i < count; ++i)
		{
			var player = Instantiate(_gamePlayerPrefab, this.transform);
			
			// Only used in single-player; it falls back to "NinjaMale" when the local inventory
			// has no equipped skin yet.
			string defaultSkinName = "NinjaMale";

			if (DataStore.LocalPlayerData.Inventory.CurrentSkin != null)
			{
				defaultSkinName = DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData.ItemId;
			}

			if (CommandLineArgs.IsMultiplayer)
			{
				if (i < networkPlayers.Length)
				{
					player.NetworkPlayer = networkPlayers[i];
					player.DisplayName = networkPlayers[i].DisplayName;
					player.SetPlayerNumber(networkPlayers[i].PlayerNumber);
					player.SetSkin(networkPlayers[i].CurrentSkinName);
				}
				else
				{
					// Maps the list position to the bot list; with 2 network players, i = 2 picks
					// bot 0 and i = 3 picks bot 1.
					int botIndex = i - networkPlayers.Length;
					var bsd = botSyncData[botIndex];

					player.DisplayName = bsd.DisplayName;
					player.SetPlayerNumber(bsd.PlayerNumber);
					player.SetSkin(bsd.CurrentSkinName);
					player.IsBot = true;

					player.CreateBot(bsd);
				}
			}
			else
			{
				player.SetPlayerNumber(0);
				player.SetSkin(defaultSkinName);
			}

			_gamePlayers.Add(player);
		}

		// Runs a frame later so each player's game mode has a chance to be set first.
		StartCoroutine(SetPlayerActiveStates());
	}

	private IEnumerator SetPlayerActiveStates()
	{
		yield return null;

		for (int i = 0; i < _gamePlayers.Count; i++)
		{
			if (_gamePlayers[i].GameMode == NinjaGameMode.Golf)
			{
				_gamePlayers[i].GolfController.SwitchToGolf();
			}
		}
	}

	/// <summary>
	/// Subscribing in OnEnable and removing in OnDisable keeps a disabled manager from handling
	/// mode requests.
	/// </summary>
	void OnEnable()
	{
		EventManager.OnRequestEnterGameMode += EnterGameMode;
	}

	void OnDisable()
	{
		EventManager.OnRequestEnterGameMode -= EnterGameMode;
	}

	/// <summary>
	/// Ignored once the player's game is over; otherwise the mode is stored before the event is
	/// sent, so listeners see the new mode.
	/// </summary>
	public void EnterGameMode(GamePlayer player, NinjaGameMode gameMode)
    {
		if (player.IsGameOver)
		{
			return;
		}

        player.GameMode = gameMode;

        EventManager.SendEnterGameMode(player);

        if (gameMode == NinjaGameMode.Golf)
        {
            player.GolfController.SwitchToGolf();
        }
    }

	/// <summary>
	/// Unity runs Start as a coroutine here; the one-frame wait lets the player components finish
	/// their own setup before Init.
	/// </summary>
	private IEnumerator Start()
	{
		yield return null;

		for (int i = 0; i < _gamePlayers.Count; i++)
		{
			_gamePlayers[i].Init();
		}

		// All spawn locations are set before any player switches to golf.
		for (int i = 0; i < _gamePlayers.Count; i++)
		{
			EnterGameMode(_gamePlayers[i], NinjaGameMode.Golf);
		}
	}
}
