/*
 * Runs the lobby scene shown before a match. In multiplayer it creates a client connection and
 * places the local ninja once the network assigns a player number. It adds opponents as their data
 * arrives through EventManager and shows the chest once enough players are present. Without
 * multiplayer it waits for a screen wipe and starts the game. Each spawned ninja gets a coroutine
 * that idles until isFinishing is set and then jumps out. Opening the chest spawns coins and later
 * starts the game, closing it releases the jumps, and cancel events end multiplayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NGCore.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MatchmakingController : MonoBehaviour
{
    private MainController mainController;

    [Header("Game References")] 
    public List<Transform> playerLocations;
    public GameObject chest;
    
    [Header("UI References")] 
    public List<Transform> nameLocations;
    public Text findingOpText;
    
    [Header("Ninja Prefabs")] 
    public GameObject pinkNinja;
    public GameObject greenNinja;
    public GameObject hoodedNinja;
    public GameObject oniNinja;

    [Header("Object Prefabs")] 
    public GameObject coinPrefab;

    [Header("Networking")] 
    public ClientConnection clientConnectionPrefab;
    
    /// <summary>
    /// Keyed by PlayFab ID; Dictionary.Add throws if the same ID is added twice.
    /// </summary>
    private Dictionary<string, MatchedPlayer> matchedPlayers = new Dictionary<string, MatchedPlayer>();
    private List<Animator> coins = new List<Animator>();
    /// <summary>
    /// Threshold that AddPlayer checks to reveal the chest. IsWaitingForFilledGame uses
    /// GamePlayerManager.PlayersPerGame - 1 instead.
    /// </summary>
    private int numberOfPlayers = 3;
    /// <summary>
    /// Stays -1 unless a MainController is found at Start.
    /// </summary>
    private int matchPrice = -1;

    /// <summary>
    /// Every AnimatePlayerSpawn polls this flag; ChestClosed sets it to release all the jumps.
    /// </summary>
    private bool isFinishing;

    private GameObject localPlayerNinjaModel;
    /// <summary>
    /// Set in WaitForMatchedPlayers or PlayOffline and decremented as each spawn coroutine finishes
    /// its jump.
    /// </summary>
    private int remainingPlayersToJump;
    private const float JumpOutSpeed = 9f;

    /// <summary>
    /// Stored by value in the dictionary; loadRoutine is kept so that removing a player can stop
    /// that player's spawn animation.
    /// </summary>
    private struct MatchedPlayer
    {
        public GameObject playerModel;
        public string playerName;
        public Coroutine loadRoutine;
        public int playerNumber;
    }

    private ClientConnection clientConnection;
    
    // Start is called before the first frame update
    void Start()
    {
        mainController = FindObjectOfType<MainController>();
        chest.SetActive(false);
        
        if (mainController)
        {
            matchPrice = MainController.MatchmakingPrice;
        }

        if (CommandLineArgs.IsMultiplayer)
        {
            clientConnection = Instantiate(clientConnectionPrefab);
            
            // Start Routines
            StartCoroutine(WaitForNetworkPlayerSpawn());
            StartCoroutine(WaitForMatchedPlayers());

            if (findingOpText)
            {
                StartCoroutine(AnimatedFindingOp());
            }
        }
        else
        {
            // The offline path skips matchmaking entirely: it hides the searching text, waits for
            // the wipe and starts the game.
            findingOpText.enabled = false;
            StartCoroutine(WaitForScreenWipe());
        }
    }

    IEnumerator WaitForScreenWipe()
    {
        ImageWipe imageWipe = FindObjectOfType<ImageWipe>();
        // Yielding on the nested coroutine makes StartGame run only after the 0.5 s wipe finishes.
        yield return StartCoroutine(imageWipe.WipeIn(.5f));
        mainController.StartGame();
    }

    private void OnEnable()
    {
        // Handlers are added only in multiplayer. OnDisable removes them in every case, and in C#
        // removing a handler that was never added does nothing.
        if (CommandLineArgs.IsMultiplayer)
        {
            EventManager.OnServerConnectionClosed += OnCancelMatchmaking;
            EventManager.OnHasOpponentPlayerData += OnHasOpponentPlayerData;
            EventManager.OnCancelMatchmaking += OnCancelMatchmaking;
            EventManager.OnRemoveLobbyPlayer += OnRemoveLobbyPlayer;
        }
    }

    private void OnDisable()
    {
        EventManager.OnServerConnectionClosed -= OnCancelMatchmaking;
        EventManager.OnHasOpponentPlayerData -= OnHasOpponentPlayerData;
        EventManager.OnCancelMatchmaking -= OnCancelMatchmaking;
        EventManager.OnRemoveLobbyPlayer -= OnRemoveLobbyPlayer;


    }

    /// <summary>
    /// playerNumber indexes both playerLocations and nameLocations, so it must be a valid slot in
    /// both lists.
    /// </summary>
    public void AddPlayer(string playerName, int playerNumber, string playFabID, string skinName)
    {
        // Add new player
        MatchedPlayer matchedPlayer = new MatchedPlayer();
        matchedPlayer.playerName = playerName;
        matchedPlayer.playerNumber = playerNumber;
        GameObject modelResource = NinjaSkinLoader.LoadSkinResource(skinName);

        // Falls back to a direct Resources path built from the skin name when the loader returns
        // null.
        if (modelResource == null)
        {
            modelResource = Resources.Load<GameObject>("NinjaSkins/" + skinName + "/Model");

        }
        
        // Parented to the slot transform, so the model appears at that player's position.
        GameObject model = Instantiate(modelResource, playerLocations[playerNumber]);
        matchedPlayer.playerModel = model;
        nameLocations[playerNumber].GetComponent<Text>().text = playerName;

        matchedPlayer.loadRoutine = StartCoroutine(AnimatePlayerSpawn(matchedPlayer.playerModel, playerNumber));
        matchedPlayers.Add(playFabID, matchedPlayer);

        // Only players added through this method are counted. In multiplayer the local ninja is
        // placed by WaitForNetworkPlayerSpawn and is not counted. With numberOfPlayers at 3, the
        // third opponent hides the text and shows the chest.
        if (matchedPlayers.Count >= numberOfPlayers)
        {
            findingOpText.gameObject.SetActive(false);
            chest.SetActive(true);
        }
    }

    IEnumerator AnimatePlayerSpawn(GameObject player, int playerNumber)
    {
        GameObject spawnEffect = Resources.Load<GameObject>("Effects/Enemies/PRT_NinjaKill");
        Instantiate(spawnEffect, player.transform.position, spawnEffect.transform.rotation);
        
        
        Animator anim = player.GetComponentInChildren<Animator>();
        anim.CrossFade("Idle", .01f);

        // Polls once per frame until ChestClosed sets isFinishing.
        while (isFinishing == false)
        {
            yield return null;

        }
        
        // Staggers the jumps by player number: player 0 jumps at once and player 3 after 0.375 s.
        yield return new WaitForSeconds((playerNumber / 8f));

        anim.Play("Jump");
        
        float flyTimer = 0;
        float totalFlyTimer = .8f;
        // Rotates the up vector toward back by π/6 radians, giving a direction tilted 30 degrees
        // backward.
        Vector3 flyDirection = Vector3.RotateTowards(Vector3.up, Vector3.back, .5f * Mathf.PI / 3.0f, 1f);
        while (flyTimer < totalFlyTimer)
        {
            // The step grows with elapsed time, so the ninja speeds up over the 0.8 s flight.
            anim.transform.Translate(JumpOutSpeed * flyDirection * flyTimer);
            flyTimer += Time.deltaTime;

            yield return null;
        }

        remainingPlayersToJump -= 1;
        yield break;
    }

    /// <summary>
    /// Adds the local player at slot 0 and three fixed ninjas at slots 1 to 3, one second apart.
    /// </summary>
    IEnumerator SetupNinjas()
    {
        InventoryItem<NinjaSkin> CurrentSkin = DataStore.LocalPlayerData.Inventory.CurrentSkin;
        yield return new WaitForSeconds(1.0f);

        AddPlayer(PlayFabManager.DisplayName, 0, PlayFabManager.PlayFabId, CurrentSkin.CatalogData.ItemId);
        
        yield return new WaitForSeconds(1.0f);

        AddPlayer("NinjaFemale", 1, "1243543652", "NinjaFemale");
        
        yield return new WaitForSeconds(1.0f);

        AddPlayer("NinjaGreen", 2, "76533456534", "NinjaGreen");

        yield return new WaitForSeconds(1.0f);

        AddPlayer("NinjaOni", 3, "4326jhyu65uewsr4w", "NinjaOni");

        yield return new WaitForSeconds(1.0f);
    }

    public void ChestOpened()
    {
        // One coin per matched player, attached to that player's model; the animator trigger is
        // named from the slot, for example "Player2".
        foreach (MatchedPlayer player in matchedPlayers.Values)
        {
            var coinInstance = Instantiate(coinPrefab, player.playerModel.transform);
            var animator = coinInstance.GetComponent<Animator>();
            animator.SetTrigger("Player" + player.playerNumber);
            coins.Add(animator);
        }

        StartCoroutine(FinishMatchmaking());
    }

    public void ChestClosed()
    {
        foreach (var coin in coins)
        {
            Destroy(coin.gameObject);
        }
        
        // Releases every spawn coroutine still waiting in AnimatePlayerSpawn.
        isFinishing = true;
    }

    IEnumerator FinishMatchmaking()
    {
        yield return new WaitForSeconds(2f); // Wait for coins to disperse
        
        chest.GetComponent<Animator>().SetTrigger("Close");

        yield return new WaitForSeconds(1.5f); // Wait for chest to despawn
        
        // StartGame runs only if a MainController was found at Start.
        if (mainController)
        {
            mainController.StartGame();
        }
    }

    private IEnumerator WaitForNetworkPlayerSpawn()
    {
        // A player number of -1 means the network has not assigned a slot yet, so both conditions
        // must clear before placing the model.
        while (NetworkPlayer.LocalNetworkPlayer == null || NetworkPlayer.LocalNetworkPlayer.PlayerNumber == -1)
        {
            yield return null;
        }

        int myPlayerNumber = NetworkPlayer.LocalNetworkPlayer.PlayerNumber;
        
        GameObject model = NinjaSkinLoader.LoadSkinResource(DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData.ItemId);
        nameLocations[myPlayerNumber].GetComponent<Text>().text = PlayFabManager.DisplayName;
        localPlayerNinjaModel = Instantiate(model, playerLocations[myPlayerNumber]);
        // The local model is not put in matchedPlayers, so ClearLobby does not remove it;
        // CancelSearch destroys it separately.
        yield return StartCoroutine(AnimatePlayerSpawn(localPlayerNinjaModel, myPlayerNumber));
    }
    
    private IEnumerator WaitForMatchedPlayers()
    {
        if (CommandLineArgs.IsMultiplayer)
        {
            while (IsWaitingForFilledGame())
            {
                yield return null;
            }
            
            // The players are all here, let them go!
            remainingPlayersToJump = matchedPlayers.Count + 1;
        }
        else
        {
            PlayOffline();
        }
        
        chest.SetActive(true);
    }

    private bool IsWaitingForFilledGame()
    {
        // For example, with PlayersPerGame at 4, this keeps waiting until three opponents are in
        // the dictionary.
        if (NetworkPlayer.LocalNetworkPlayer == null ||
            NetworkPlayer.LocalNetworkPlayer.PlayerNumber == -1 ||
            matchedPlayers.Count < (GamePlayerManager.PlayersPerGame - 1))
        {
            return true;
        }

        return false;
    }
    
    public void PlayOffline()
    {
        // Three offline opponents plus the local player.
        remainingPlayersToJump = 4;
        
        AddPlayer("test", 1, "1", "NinjaFemale");
        AddPlayer("test", 2, "2", "NinjaOni");
        AddPlayer("test", 3, "3", "NinjaMale");
    }

    private void OnRemoveLobbyPlayer(string playFabId)
    {
        // Unknown IDs are ignored, so a repeated removal does nothing.
        if (matchedPlayers.ContainsKey(playFabId))
        {
            MatchedPlayer playerToRemove = matchedPlayers[playFabId];
            nameLocations[playerToRemove.playerNumber].GetComponent<Text>().text = "";
            // Stopping the spawn coroutine before destroying the model keeps it from touching the
            // destroyed object.
            StopCoroutine(playerToRemove.loadRoutine);
            Destroy(playerToRemove.playerModel);
            matchedPlayers.Remove(playFabId);
        }
    }

    private void ClearLobby()
    {
        // Copies the keys first because OnRemoveLobbyPlayer removes entries, and changing a
        // dictionary during foreach would invalidate the enumerator.
        var playersRemoved = matchedPlayers.Keys.ToList();
        
        foreach (string playFabID in playersRemoved)
        {
            OnRemoveLobbyPlayer(playFabID);
        }
    }

    public void CancelSearch()
    {
        Destroy(localPlayerNinjaModel);
        
        ClearLobby();
        clientConnection.CancelMatchmaking();
    }

    /// <summary>
    /// Handles both a closed server connection and a cancelled search; the controller destroys
    /// itself after one second.
    /// </summary>
    void OnCancelMatchmaking()
    {
        mainController.EndMultiplayer();
        Destroy(gameObject, 1f);
    }

    private void OnHasOpponentPlayerData(NetworkPlayer.PlayerSyncData playerSyncData)
    {
        AddPlayer(playerSyncData.DisplayName, playerSyncData.PlayerNumber, playerSyncData.PlayFabId, playerSyncData.CurrentSkinName);
    }

    private IEnumerator AnimatedFindingOp()
    {
        // Cycles through zero to three dots, one step per second, until the object is destroyed or
        // its coroutines stop.
        while (true)
        {
            findingOpText.text = "Finding Opponents";
            yield return new WaitForSeconds(1);
            findingOpText.text = "Finding Opponents.";
            yield return new WaitForSeconds(1);
            findingOpText.text = "Finding Opponents..";
            yield return new WaitForSeconds(1);
            findingOpText.text = "Finding Opponents...";
            yield return new WaitForSeconds(1);
            yield return null;
        }
    }
}
