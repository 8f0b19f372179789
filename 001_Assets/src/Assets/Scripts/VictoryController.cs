/*
 * Builds the end-of-game results screen. HookupPlayers binds each slot's named text fields and
 * spawns the player's skin, then Start looks up the GameFinishController on the MainController.
 * Start then fills the slots either for the single local player or for every multiplayer
 * participant. Winners show Winner, collected coins plus the winnings field, a Victory animation
 * and a chest. In multiplayer the local player also reports its place and stats to the server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NGCore.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VictoryController : MonoBehaviour {
	MainController mainController;
	GameFinishController gameFinishController;

	List<int> winningPlayers = new List<int>();

	int localPlayer;
	NetworkPlayer LocalNetworkPlayer;

	public int winnings;

	public GameObject puzzleBoxPrefab;

	public GameObject[] playerObjects;
	public GameObject[] ninjaObjects;

	[SerializeField]
	GameObject rankPopupController;
	bool rankPopupOpen;

	[SerializeField]
	GameObject toggleButton;
	[SerializeField]
	Text toggleText;

	[SerializeField]
	GameObject okButton;

	struct Player {
		public GameObject ninja;
		public Text name;
		public Text win;
		public Text strokes;
		public Text ninjasKilled;
		public Text coinsCollected;
		public Text coinsEarned;
		public Transform chests;
	}

	/// <summary>
	/// Sized to the full player count; in single player only index 0 is filled and the other slots
	/// keep default null fields.
	/// </summary>
	Player[] players = new Player[GamePlayerManager.PlayersPerGame];

	void Start() {
		HookupPlayers();

		mainController = FindObjectOfType<MainController>();
		gameFinishController = mainController.GetComponent<GameFinishController>();
		
		// Without a GameFinishController the slots stay hooked up but empty.
		if (!gameFinishController) {
			return;
		}

		if (CommandLineArgs.IsMultiplayer) {
			SetupVictory();
		} else {
			SetupSinglePlayerVictory();
		}
		
	}

	public void ExitToMain() {
		if (!mainController) {
			return;
		}

		mainController.EndGame();
	}

	IEnumerator UpdateLeaderboard() {
		yield break;
	}

	void SetupSinglePlayerVictory() {
		StartCoroutine(UpdateLeaderboard());

		// Single player always reads stats index 0. localPlayer is only assigned in SetupVictory,
		// so here it keeps 0 and the chest goes to slot 0.
		var stats = gameFinishController.PlayerStats[0];
		// Player is a struct, so this is a copy, but its fields are references and setting their
		// text still updates the shown UI.
		var player = players[0];

		player.name.text = stats.Name;
		player.strokes.text = stats.Strokes.ToString();
		player.ninjasKilled.text = stats.NinjasKilled.ToString();
		player.coinsCollected.text = stats.CoinsCollected.ToString();
		player.win.text = "Winner";
		player.coinsEarned.text = (stats.CoinsCollected + winnings).ToString();

		player.ninja.GetComponentInChildren<Animator>().SetTrigger("Victory");

		toggleButton.SetActive(false);
		// The toggle button is hidden, so the OK button is moved to x = 0.
		okButton.transform.localPosition = new Vector3(0, okButton.transform.localPosition.y, okButton.transform.localPosition.z);

		AwardChest(localPlayer);
	}

	void SetupVictory() {
		winningPlayers = gameFinishController.winners;
		localPlayer = gameFinishController.localPlayer;

		// Assumes PlayerStats has no more entries than the players array.
		for (int i = 0; i < gameFinishController.PlayerStats.Length; i++) {
			var stats = gameFinishController.PlayerStats[i];

			players[i].name.text = stats.Name;

			players[i].strokes.text = stats.Strokes.ToString();
			players[i].ninjasKilled.text = stats.NinjasKilled.ToString();
			players[i].coinsCollected.text = stats.CoinsCollected.ToString();

			if (winningPlayers.Contains(i)) {
				players[i].win.text = "Winner";
				players[i].coinsEarned.text = (stats.CoinsCollected + winnings).ToString();
				players[i].ninja.GetComponentInChildren<Animator>().SetTrigger("Victory");

				// if i == this client's player, send game ended
				if (i == localPlayer) {
					NotifyServer();
					AwardChest(localPlayer);
				} else {
					ShowChest(i);
				}
			} else {
				players[i].win.text = "Loser";
				players[i].coinsEarned.text = stats.CoinsCollected.ToString();

				if (i == localPlayer) {
					NotifyServer();
				}
			}

			if (i == localPlayer) {
				// Stats are sent to the server only for this client's own player.
				NetworkPlayer.LocalNetworkPlayer.CallCmdSetGameStats(stats.Strokes, stats.NinjasKilled, stats.CoinsCollected, stats.BallTraveled);
			}
		}
	}

	void NotifyServer() {
		var place = gameFinishController.GetPlace(localPlayer);
		NetworkPlayer.LocalNetworkPlayer.CallCmdNotifyGameEnd(place);
	}

	void HookupPlayers() {
		for (int i = 0; i < players.Length; i++) {
			// Single player hides every slot after the first.
			if (i > 0 && !CommandLineArgs.IsMultiplayer) {
				playerObjects[i].SetActive(false);
				ninjaObjects[i].SetActive(false);
			} else {
				Player player;

				player.ninja = ninjaObjects[i];

				player.name = GeneralFunctions.SearchHierarchy(playerObjects[i].transform, "Name").GetComponent<Text>();
				player.win = GeneralFunctions.SearchHierarchy(playerObjects[i].transform, "Win").GetComponent<Text>();

				player.strokes = GeneralFunctions.SearchHierarchy(playerObjects[i].transform, "StrokesData").GetComponent<Text>();
				player.ninjasKilled = GeneralFunctions.SearchHierarchy(playerObjects[i].transform, "NinjasData").GetComponent<Text>();
				player.coinsCollected = GeneralFunctions.SearchHierarchy(playerObjects[i].transform, "CoinsData").GetComponent<Text>();
				player.coinsEarned = GeneralFunctions.SearchHierarchy(playerObjects[i].transform, "CoinsCollected").GetComponent<Text>();

				player.chests = GeneralFunctions.SearchHierarchy(playerObjects[i].transform, "ChestsEarned");

				players[i] = player;

				// The model prefab is chosen by each game player's current skin name; its weapon
				// socket is hidden.
				var skin = Instantiate(NinjaSkinLoader.LoadSkinResource(GamePlayerManager.GetGamePlayer(i).CurrentSkinName), ninjaObjects[i].transform);
				skin.GetComponentInChildren<Animator>().CrossFade("Idle", 0.01f);
				GeneralFunctions.SearchHierarchy(skin.transform, "WeaponSocket").gameObject.SetActive(false);
			}
		}

		// Runs after every slot has looked up its game player.
		var gamePlayerManager = FindObjectOfType<GamePlayerManager>();

		if (gamePlayerManager != null) {
			Destroy(gamePlayerManager.gameObject);
		}
	}

	void AwardChest(int playerNumber) {
		// The visual box is always shown. The catalog purchase below happens only when
		// WhiteBeltChest exists and the inventory holds fewer than 4 chests, so 3 chests buy one
		// and 4 do not.
		Instantiate(puzzleBoxPrefab, players[playerNumber].chests);

		Chest whiteBeltChest = new Chest();

		if (!DataStore.ChestCatalog.TryGetItemById("WhiteBeltChest", out whiteBeltChest)) {
			return;
		}

		if (DataStore.LocalPlayerData.Inventory.Chests.Count < 4) {
			FindObjectOfType<PlayFabManager>().PurchaseChest(whiteBeltChest);
		}
	}

	void ShowChest(int playerNumber) {
		Instantiate(puzzleBoxPrefab, players[playerNumber].chests);
	}

	public void ToggleLeaderboardPopup() {
	}

	void OpenLeaderboardPopup() {
		// The popup is activated before its TransIn trigger, and rankPopupOpen records which state
		// it is in.
		rankPopupController.SetActive(true);
		StartCoroutine(UpdateLeaderboard());

		rankPopupController.GetComponentInChildren<Animator>().SetTrigger("TransIn");

		rankPopupOpen = true;
	}

	void CloseLeaderboardPopup() {
		// Only plays TransOut; the popup object is left active.
		rankPopupController.GetComponentInChildren<Animator>().SetTrigger("TransOut");

		rankPopupOpen = false;
	}
}
