/*
 * Runs a two-sided golf and running match, keeping stroke, kill and gold counts for the local
 * player and the opponent and showing strokes and kills in UI text. On Start it either loads a
 * fallback scene additively when no MainController exists, or asks MainController to open the golf
 * hole and flashes the current player's name. In multiplayer, EventManager callbacks attached in
 * OnEnable acknowledge each switch between golf and running and replay the name banner, and a
 * closed connection ends the game unless TransitionToVictory has already marked it over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    //Stats variables
    private int playerStrokes;
    private int playerNinjasKilled;
    private int playerGoldCollected;
    private int opStrokes;
    private int opNinjasKilled;
    private int opGoldCollected;

    //Player/Op variables
    public string PlayerName { get; set; }
    public string OpName { get; set; }

    //Main Controller (For testing without the world map)
    public string defaultScene;
    /// <summary>
    /// Found once in Start; the rest of Start runs only when it exists.
    /// </summary>
    [HideInInspector] private MainController mainController;

    //Level variables
    private int currentRunnerSceneIndex = 0;

    //UI Controller variables
    public GameObject playerNameText, playerDistanceToHole, playerNinjasKilledText, playerStrokesText;
    public GameObject opNameText, opDistanceToHole, opNinjasKilledText, opStrokesText;
    public GameObject currentPlayerNameDisplay;

    //Win variables
    private bool isPlayerWin;
    private bool isGameOver;

    //Called when the level is initialized.
    private void Start()
    {
        //Get MainController
        mainController = FindObjectOfType<MainController>();

        //If the MainController was not found load the defaultScene
        if (!mainController)
        {
            // Additive loading keeps this scene alive alongside the fallback; a defaultScene of X
            // loads Scenes/X.
            SceneManager.LoadScene("Scenes/" + defaultScene, LoadSceneMode.Additive);
        }

        //If the MainController was found
        if (mainController)
        {
            //Load the triggered hole
            mainController.TransitionToGolfLevel(GetGolfHoleToLoad());

            // disable player name image
            currentPlayerNameDisplay.SetActive(false);

            //Set Player/Op name
            SetPlayerName();
            SetOpName();
            StartCoroutine(ShowCurrentPlayerName());
        }
    }

    void OnEnable()
    {
        // Listeners are attached only in multiplayer, while OnDisable removes them in every case;
        // removing a handler that was never added has no effect on a C# event.
        if (CommandLineArgs.IsMultiplayer)
        {
            EventManager.OnServerConnectionClosed += OnServerConnectionClosed;
            EventManager.OnSwitchToRunning += OnSwitchToRunning;
            EventManager.OnSwitchToGolf += OnSwitchToGolf;
        }
    }

    private void OnDisable()
    {
        RemoveListeners();
    }

    private void RemoveListeners()
    {
        EventManager.OnServerConnectionClosed -= OnServerConnectionClosed;
        EventManager.OnSwitchToRunning -= OnSwitchToRunning;
        EventManager.OnSwitchToGolf -= OnSwitchToGolf;
    }

    /// <summary>
    /// Shows PlayerName while the local network player is golfing or running and OpName in any
    /// other state, and the display name in single player. The banner then plays TransIn, waits one
    /// second, plays TransOut, waits another second and hides, about two seconds in all.
    /// </summary>
    IEnumerator ShowCurrentPlayerName()
    {
        // in multiplayer mode, the player is local if golfing or running
        if (CommandLineArgs.IsMultiplayer)
        {
            if (NetworkPlayer.LocalNetworkPlayer.PlayerState == NetworkPlayer.PlayerGameState.Golfing ||
                NetworkPlayer.LocalNetworkPlayer.PlayerState == NetworkPlayer.PlayerGameState.Running)
            {
                currentPlayerNameDisplay.GetComponent<Text>().text = PlayerName;
            }
            else
            {
                currentPlayerNameDisplay.GetComponent<Text>().text = OpName;
            }
        }
        else
        {
            currentPlayerNameDisplay.GetComponent<Text>().text = PlayFabManager.DisplayName;
        }

        currentPlayerNameDisplay.SetActive(true);
        currentPlayerNameDisplay.GetComponent<Animator>().SetTrigger("TransIn");
        yield return new WaitForSeconds(1f);
        currentPlayerNameDisplay.GetComponent<Animator>().SetTrigger("TransOut");
        yield return new WaitForSeconds(1f);
        currentPlayerNameDisplay.SetActive(false);
    }
 
    void OnSwitchToRunning()
    {
        if (CommandLineArgs.IsMultiplayer)
        {
            MPLog.LogFrameEvent("Sending runner ACK");
            // The acknowledgement is sent before the banner starts.
            NetworkPlayer.LocalNetworkPlayer.CallCmdSendAck();
        }
        StartCoroutine(ShowCurrentPlayerName());
    }

    void OnSwitchToGolf()
    {
        if (CommandLineArgs.IsMultiplayer)
        {
            MPLog.LogFrameEvent("Sending golf ACK");
            NetworkPlayer.LocalNetworkPlayer.CallCmdSendAck();
        }
        StartCoroutine(ShowCurrentPlayerName());
    }

    void OnServerConnectionClosed()
    {
        // A game already decided by TransitionToVictory is not ended again; listeners are dropped
        // either way, so a repeated close event does nothing.
        if (!isGameOver)
        {
            mainController.EndGame();
        }
        RemoveListeners();
    }


    //Return the current runner scene
    public int GetRunnerSceneToLoad()
    {
        //Increment index
        if (currentRunnerSceneIndex < 2)
            ++currentRunnerSceneIndex;

        return currentRunnerSceneIndex;
    }

    //Transition to VictoryMapScene - Determines winner of the matchup
    public void TransitionToVictory()
    {
        isGameOver = true;
        // Fewer strokes wins outright; on equal strokes the player wins with at least as many
        // ninja kills, so a full tie goes to the player. For example, 5 strokes against 5 with 3
        // kills each gives a player win.
        if (playerStrokes < opStrokes)
        {
            isPlayerWin = true;
        }
        else if (playerStrokes > opStrokes)
        {
            isPlayerWin = false;
        }
        else
        {
            isPlayerWin = playerNinjasKilled >= opNinjasKilled;
        }
    }

    public int GetGolfHoleToLoad()
    {
        // Returns hole 2 whatever the match state.
        return 2;
    }

    #region Player/Op name functions 
    public void SetPlayerName()
    {
        PlayerName = PlayFabManager.DisplayName;
        playerNameText.GetComponent<Text>().text = PlayerName;
    }

    public void SetOpName()
    {
        if (CommandLineArgs.IsMultiplayer)
        {
        }
    }
    #endregion

    #region Set To Hole functions
    // Set To Hole
    public void SetPlayerDistanceToHole(float distance)
    {
        // Math.Round rounds halves to the even number, so 12.5 shows as 12 and 13.5 as 14.
        playerDistanceToHole.GetComponent<Text>().text = "Distance to Hole: " + Math.Round(distance) + " ft.";
    }

    public void SetOpDistanceToHole(float distance)
    {
        opDistanceToHole.GetComponent<Text>().text = "Distance to Hole: " + Math.Round(distance) + " ft.";
    }
    #endregion 

    #region Player STATS functions (Increment)
    //Increment Player Stats (Strokes, Ninja kills)
    public void IncPlayerStrokes()
    {
        playerStrokes++;

        //Set UI 
        playerStrokesText.GetComponent<Text>().text = "Strokes: " + playerStrokes;
    }
    public void IncOpStrokes()
    {
        opStrokes++;

        //Set UI
        opStrokesText.GetComponent<Text>().text = "Strokes: " + opStrokes;
    }

    public void IncPlayerNinjasKilled()
    {
        playerNinjasKilled++;

        //Set UI
        playerNinjasKilledText.GetComponent<Text>().text = "Ninjas Killed: " + playerNinjasKilled;
    }
    public void IncOpNinjasKilled()
    {
        opNinjasKilled++;

        //Set UI
        opNinjasKilledText.GetComponent<Text>().text = "Ninjas Killed: " + opNinjasKilled;
    }

    public void IncPlayerGoldCollected()
    {
        // Gold counts have no UI text; they are read back only through GetPlayerCoins and
        // GetOpCoins.
        playerGoldCollected++;
    }

    public void IncOpGoldCollected()
    {
        opGoldCollected++;
    }
    #endregion

    #region Get Stat Functions
    // Returns the current player OR op stats 

    public int GetPlayerStrokes() { return playerStrokes; }

    public int GetOpStrokes() { return opStrokes; }

    public int GetPlayerNinjas() { return playerNinjasKilled; }

    public int GetOpNinjas() { return opNinjasKilled; }

    public int GetPlayerCoins() { return playerGoldCollected; }

    public int GetOpCoins() { return opGoldCollected; }

    /// <summary>
    /// False until TransitionToVictory has run.
    /// </summary>
    public bool IsPlayerWinner() { return isPlayerWin; }

    #endregion

}
