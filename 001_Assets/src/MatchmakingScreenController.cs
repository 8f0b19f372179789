/*
 * Runs the matchmaking lobby: hourglass spinners hold each player slot until a ninja model fills
 * it, a piggy-bank coin animation plays once the lobby is full, and then every ninja jumps out
 * before the match launches. In multiplayer, Start creates the client connection and runs two
 * coroutines. One places the local ninja once the server assigns its player number; the other
 * waits for enough opponents, while joins and leaves arrive through EventManager handlers. Finish
 * sets the shared isFinishing flag that releases each spawn coroutine into its jump, and
 * remainingPlayersToJump counts those jumps down before the game starts.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/** 
 * Class for controlling the MatchmakingScreen prefab
 * Controls the player's ninja representation
 */
public class MatchmakingScreenController : MonoBehaviour
{
    /// <summary>
    /// The main-menu ninja, hidden by scaling it to zero during matchmaking and restored to scale
    /// one on cancel.
    /// </summary>
    private GameObject playerNinja;
    /// <summary>
    /// Opponents keyed by PlayFab id. The local player is never stored here, which is why the
    /// counts below add or subtract one for it.
    /// </summary>
    private Dictionary<string, MatchedPlayer> matchedPlayers;

    public int maxPlayers;
    public Animator piggyBank;
    public GameObject cancelButton;
    public GameObject coins;
    public GameObject coinPrefab;
    public List<GameObject> coinList = new List<GameObject>();
    /// <summary>
    /// Number of four-coin rounds spawned so far; SpawnCoins stops spawning at 50.
    /// </summary>
    private int numOfCoins;
    private bool spawnedCoins;
    private int tourPrice;
    private MainMenuController mainMenuController;
    private MainController mainController;
    private ClientConnection clientConnection;
    private GameObject matchedPlayerLocations;
    private GameObject[] spinnerLocations;
    private GameObject[] spinners;
    /// <summary>
    /// Name labels indexed directly by player number, so player numbers must fall within 0 to 3.
    /// </summary>
    public GameObject[] nameLocations = new GameObject[4];
    /// <summary>
    /// Set by Finish; every AnimatePlayerSpawn coroutine idles until it becomes true.
    /// </summary>
    private bool isFinishing;
    /// <summary>
    /// Counts ninjas that still have to complete their jump; WaitForFinish launches the game only
    /// once this reaches 0.
    /// </summary>
    private int remainingPlayersToJump;
    private Vector3 playerSpawnLocation = new Vector3(-8.13f, -0.7f, -3.2f); 
    private const float JumpOutSpeed = 9.0f;
    private GameObject localPlayerNinjaModel;
    public GameObject findingOpText;

    // Start is called before the first frame update
    void Start()
    {
        matchedPlayers = new Dictionary<string, MatchedPlayer>();
        mainMenuController = FindObjectOfType<MainMenuController>();
        mainController = FindObjectOfType<MainController>();
        cancelButton.SetActive(false);
        playerNinja = GameObject.FindGameObjectWithTag("Player");
        matchedPlayerLocations = mainMenuController.matchedPlayersLocations;
        spinnerLocations = mainMenuController.spinnerLocations;
        StartSpinners();
        // Offline, Finish runs immediately: no ninjas are spawned, remainingPlayersToJump is still
        // 0, and WaitForFinish proceeds without waiting.
        if (CommandLineArgs.IsMultiplayer)
        {
            clientConnection = Instantiate(mainMenuController.clientConnectionPrefab);
            StartCoroutine(WaitForNetworkPlayerSpawn());
            StartCoroutine(WaitForMatchedPlayers());
        }
        else
        {
            Finish();
        }
    }

    private void StartSpinners()
    {
        spinners = new GameObject[spinnerLocations.Length];
        for (int i = 0; i < spinners.Length; ++i)
        {
            // One hourglass per slot, parented to that slot's location so its index matches the
            // player number used by ShowSpinner and HideSpinner.
            spinners[i] = Instantiate(Resources.Load<GameObject>("Matchmaking/HourGlass"), spinnerLocations[i].transform);
        }
    }

    private void ShowSpinner(int index)
    {
        // Unity objects compare equal to null after Destroy, so this check skips spinners already
        // removed by DestroySpinners, e.g. when the lobby is cleared after Finish.
        if (spinners[index] != null)
        {
            spinners[index].SetActive(true);
        }
    }

    private void HideSpinner(int index)
    {
        spinners[index].SetActive(false);
    }
    
    private void DestroySpinners()
    {
        for (int i = 0; i < spinners.Length; ++i)
        {
            Destroy(spinners[i]);
        }
    }

    // Wait for local NetworkPlayer to be instantiated before proceeding
    IEnumerator WaitForNetworkPlayerSpawn()
    {
        // The menu ninja is shrunk rather than deactivated; OnCancelMatchmaking restores its
        // scale.
        playerNinja.transform.localScale = Vector3.zero;

        // A PlayerNumber of -1 means the server has not assigned a slot yet; the check is polled
        // once per frame.
        while (NetworkPlayer.LocalNetworkPlayer == null || NetworkPlayer.LocalNetworkPlayer.PlayerNumber == -1)
        {
            yield return null;
        }

        int playerNum = NetworkPlayer.LocalNetworkPlayer.PlayerNumber;
        HideSpinner(playerNum);
        GameObject localPlayerNinja = NinjaSkinLoader.LoadSkinResource(DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData.ItemId);
        nameLocations[playerNum].GetComponent<Text>().text = PlayFabManager.DisplayName;

        // The model is parented to the slot child at the index matching the player number and
        // copies the menu ninja's rotation.
        localPlayerNinjaModel = Instantiate(localPlayerNinja, matchedPlayerLocations.transform.GetChild(playerNum));
        Quaternion rot = playerNinja.transform.rotation;
        localPlayerNinjaModel.transform.rotation = rot;
        yield return StartCoroutine(AnimatePlayerSpawn(localPlayerNinjaModel, playerNum));
    }

    private void OnEnable()
    {
        // Handlers are attached only in multiplayer. OnDisable removes them unconditionally, which
        // has no effect for handlers never added, because removing an absent delegate from a C#
        // event does nothing.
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

    private bool IsWaitingForFilledGame()
    {
        // The local player is not in matchedPlayers, so with PlayersPerGame of 4 the wait ends
        // once 3 opponents are present.
        return matchedPlayers.Count < GamePlayerManager.PlayersPerGame - 1;
    }

    // The server sends us events for matched players joining and leaving
    IEnumerator WaitForMatchedPlayers()
    {
        cancelButton.SetActive(true);

        // In Multiplayer wait to be matched with three players unless matchmaking fails, the player cancels the search, or current conditions are not conducive to restarting the search.
        if (CommandLineArgs.IsMultiplayer)
        {
            while (IsWaitingForFilledGame())
            {
                // The cancel button follows the connection's flag every frame, so it can hide and
                // reappear during the search.
                cancelButton.SetActive(clientConnection.CanCancelMatchmakingSearch);
                yield return null;
            }
            // Opponents plus the local player, since each of their spawn coroutines decrements
            // this count after jumping.
            remainingPlayersToJump = matchedPlayers.Count + 1;
        }

        // In Offline mode add some fake players
        else
        {
            PlayOffline();
        }

        cancelButton.SetActive(false);
        SpawnCoins();
    }

    // Spawns the matched player
    public void AddPlayer(string playerName, int playerNumber, string playFabId, string skinName)
    {
        MatchedPlayer newPlayer = new MatchedPlayer();
        newPlayer.playerName = playerName;
        newPlayer.playerNumber = playerNumber;

        GameObject player = Instantiate(NinjaSkinLoader.LoadSkinResource(skinName), matchedPlayerLocations.transform.GetChild(playerNumber));

        newPlayer.playerModel = player;
        HideSpinner(playerNumber);
        nameLocations[playerNumber].GetComponent<Text>().text = playerName;
        newPlayer.loadRoutine = StartCoroutine(AnimatePlayerSpawn(newPlayer.playerModel, playerNumber));

        // Dictionary.Add throws ArgumentException if the same PlayFab id arrives twice, after the
        // model and spawn coroutine for it have already been created.
        matchedPlayers.Add(playFabId, newPlayer);

        // The finding-opponent text hides once three opponents are present.
        if (matchedPlayers.Count >= 3)
        {
            findingOpText.SetActive(false);
        }
    }

    // Animates the player spawn for each player screen
    IEnumerator AnimatePlayerSpawn(GameObject player, int playerNumber)
    {
        GameObject fx = Resources.Load<GameObject>("Effects/Enemies/PRT_NinjaKill");
        Instantiate(fx, player.transform.position, fx.transform.rotation);
        var anim = player.GetComponentInChildren<Animator>();
        anim.CrossFade("Idle", 0.01f);

        // Each spawn coroutine parks here until Finish sets isFinishing.
        while (!isFinishing)
        {
            yield return null;
        }

        // Jumps are staggered by slot: player 3 waits 3 / 8 = 0.375 seconds, and player 0 jumps at
        // once.
        yield return new WaitForSeconds(playerNumber / 8.0f);

        anim.Play("Jump");

        float timer = 0.0f;
        // Direction is Vector3.up turned toward Vector3.back by 0.5235988 radians; both inputs are
        // unit vectors, so the result stays unit length.
        Vector3 moveVector = Vector3.RotateTowards(Vector3.up, Vector3.back, 0.5235988f, 1);

        while (timer < 0.8f)
        {
            // The step grows with elapsed time, so the ninja accelerates away over about 0.8
            // seconds of frames.
            anim.transform.Translate(JumpOutSpeed * moveVector * timer);
            timer += Time.deltaTime;
            yield return null;
        }

        // Reached only after a full jump. A coroutine stopped by OnRemoveLobbyPlayer never gets
        // here, so that method decrements the count itself.
        remainingPlayersToJump--;
    }

    public void PlayOffline()
    {
        // Three fake opponents plus the local player.
        remainingPlayersToJump = 4;
        AddPlayer("test",  1, "1", "NinjaFemale");
        AddPlayer("test",  2, "2", "NinjaOni");
        AddPlayer("test",  3, "3", "NinjaMale");
    }

    public void SetPrice(int price)
    {
        tourPrice = price;
    }

    //sets the bar to its starting position and spawns some coins
    void SpawnCoins()
    {
        if (!spawnedCoins)
        {
            // The piggy-bank trigger fires only on the first call, because spawnedCoins becomes
            // true as soon as a round starts.
            piggyBank.SetTrigger("StartPiggyBank");
        }
        // Each round spawns four coins and calls back here after 0.05 seconds, so 50 rounds place
        // 200 coins before a one-second pause and Finish.
        if (numOfCoins < 50)
        {
            spawnedCoins = true;
            StartCoroutine(SpawnPlayOpCoins());
        }
        else
        {
            StartCoroutine(WaitTime(1, Finish));
        }
    }

    IEnumerator WaitForFinish()
    {
        while(remainingPlayersToJump > 0)
        {
            yield return null;
        }

        // If a loading canvas exists, the game starts only after a music fade and the canvas
        // wipe-in; otherwise it starts right away.
        GameObject loadingScreen = GameObject.FindGameObjectWithTag("LoadingCanvas");
        if (loadingScreen != null)
        {
            ImageWipe wipe = loadingScreen.GetComponentInChildren<ImageWipe>();
            FindObjectOfType<MainMenuSoundController>().FadeOut(0.5f);
            StartCoroutine(WaitForScreenWipe(wipe));
        }
        else
        {
		    // The launch passes twice the price given to SetPrice, e.g. 50 becomes 100; if
		    // SetPrice was never called, this passes 0.
		    mainMenuController.PlayNinjaGolf(tourPrice * 2);
        }
    }

    void Finish()
    {
        // Setting this first releases every parked AnimatePlayerSpawn coroutine, and WaitForFinish
        // then waits for their jumps to bring remainingPlayersToJump down to 0.
        isFinishing = true;

        foreach(GameObject coin in coinList)
        {
            Destroy(coin);
        }

        DestroySpinners();
        StartCoroutine(WaitForFinish());
    }

    IEnumerator WaitForScreenWipe(ImageWipe wipe)
    {
        yield return StartCoroutine(wipe.WipeIn(0.5f));
	mainMenuController.PlayNinjaGolf(tourPrice * 2);
    }

    IEnumerator WaitTime(float time, Action next)
    {
        yield return new WaitForSeconds(time);
        next();
    }

    //Spawns coins moving each one to the player icons one by one
    IEnumerator SpawnPlayOpCoins()
    {
        GameObject coin1 = Instantiate(coinPrefab, coins.transform);
        GameObject coin2 = Instantiate(coinPrefab, coins.transform);
        GameObject coin3 = Instantiate(coinPrefab, coins.transform);
        GameObject coin4 = Instantiate(coinPrefab, coins.transform);
        coinList.Add(coin1);
        coinList.Add(coin2);
        coinList.Add(coin3);
        coinList.Add(coin4);

        // One coin per slot, each started with its own animator trigger: one for the player and
        // one for each opponent slot.
        coin1.GetComponent<Animator>().SetTrigger("Player");
        coin2.GetComponent<Animator>().SetTrigger("Op1");
        coin3.GetComponent<Animator>().SetTrigger("Op2");
        coin4.GetComponent<Animator>().SetTrigger("Op3");

        numOfCoins++;

        yield return new WaitForSeconds(0.05f);
        SpawnCoins();
    }

    private void OnHasOpponentPlayerData( NetworkPlayer.PlayerSyncData playerSyncData )
    {
        AddPlayer( playerSyncData.DisplayName, playerSyncData.PlayerNumber, playerSyncData.PlayFabId, playerSyncData.CurrentSkinName );
    }

    private void OnRemoveLobbyPlayer( string playFabId )
    {
        if( matchedPlayers.ContainsKey( playFabId ) )
        {
            MatchedPlayer matchedPlayer = matchedPlayers[playFabId];
                        ShowSpinner(matchedPlayer.playerNumber);
            nameLocations[matchedPlayer.playerNumber].GetComponent<Text>().text = "";
            // The spawn coroutine is stopped before its jump can decrement the counter, so the
            // decrement below keeps remainingPlayersToJump equal to the players still present.
            StopCoroutine( matchedPlayer.loadRoutine );
            remainingPlayersToJump--;
            Destroy( matchedPlayer.playerModel );
            matchedPlayers.Remove( playFabId );
        }
    }

    private void ClearLobby()
    {
        // Keys are copied with ToList because OnRemoveLobbyPlayer removes entries, and changing a
        // Dictionary while enumerating it throws InvalidOperationException.
        foreach( string playFabId in matchedPlayers.Keys.ToList() )
        {
            OnRemoveLobbyPlayer( playFabId );
        }
    }

    public void CancelSearch()
    {
        Destroy(localPlayerNinjaModel);
        ClearLobby();
        // The local model and all opponents are cleared before the connection is asked to cancel.
        clientConnection.CancelMatchmaking();
    }

    /// <summary>
    /// Also bound to OnServerConnectionClosed, so a lost connection tears the screen down the same
    /// way as a cancel.
    /// </summary>
    private void OnCancelMatchmaking()
    {
        playerNinja.transform.localScale = Vector3.one;
        mainController.EndMultiplayer();
        Camera.main.GetComponent<Animator>().SetTrigger("MatchmakingReverse");
        DestroySpinners();
        Destroy( gameObject, 1.0f );
        mainMenuController.CloseMatchmakingScreen();
    }

    // Useful struct for tracking matched players
    private struct MatchedPlayer
    {
        public GameObject playerModel;
        public string playerName;
        /// <summary>
        /// Handle of the spawn coroutine, kept so OnRemoveLobbyPlayer can stop it before the jump.
        /// </summary>
        public Coroutine loadRoutine;
        public int playerNumber;
    }
}
