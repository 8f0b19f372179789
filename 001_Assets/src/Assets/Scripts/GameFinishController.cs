/*
 * Collects per-player stats during a round and ends the game once the finish condition holds.
 * SetPlayerStats stores a player's numbers and recomputes winners as every player tied on the
 * fewest positive strokes. PlayerFinished records the final score and starts FinishGame in
 * single-player, or in multiplayer once every one of the PlayersPerGame slots has finished.
 * FinishGame reports single-player results to the server and waits at least five seconds plus any
 * pending reply. It then either runs the daily challenge win flow to the chest screen or exits the
 * local player's game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameFinishController : MonoBehaviour
{
    /// <summary>
    /// Indexed by player number and sized to PlayersPerGame, so a player number must lie between 0
    /// and 3.
    /// </summary>
    public PlayerStats[] PlayerStats { get; private set; } = new PlayerStats[GamePlayerManager.PlayersPerGame];
    public int localPlayer;
    public int statsSet;
    public List<int> winners = new List<int>();
    /// <summary>
    /// Tracks which slots have finished this round; all are cleared when FinishGame is started.
    /// </summary>
    private bool[] finishedPlayers = new bool[GamePlayerManager.PlayersPerGame];

    const int GameFinishWaitSeconds = 5;

    MainController mainController;

    void Start()
    {
        mainController = UnityEngine.Object.FindObjectOfType<MainController>();

        for (int i = 0; i < PlayerStats.Length; i++)
        {
            // Fills every slot with placeholder stats of zero strokes, which the winner scan
            // ignores because it only counts strokes above zero.
            PlayerStats[i] = new PlayerStats("", 0, 0, 0, 0.0f);
        }
    }

    public void SetPlayerStats(int playerNumber, string name, int strokes, int ninjasKilled, int coinsCollected, float ballTraveled)
    {
        this.PlayerStats[playerNumber] = new PlayerStats(name, strokes, ninjasKilled, coinsCollected, ballTraveled);

        // Starts above any expected stroke count so the first positive value replaces it; for
        // strokes 4, 0, 3, 3 the minimum becomes 3 and winners becomes players 2 and 3.
        int lowestStrokes = 9999;
        winners.Clear();

        for (int i = 0; i < this.PlayerStats.Length; i++)
        {
            if (this.PlayerStats[i].Strokes > 0 && this.PlayerStats[i].Strokes < lowestStrokes)
            {
                lowestStrokes = this.PlayerStats[i].Strokes;
            }
        }

        // Every player tied on the minimum is added, so winners can hold several entries; if no
        // player has positive strokes, the minimum stays 9999 and normally no one is added.
        for (int i = 0; i < this.PlayerStats.Length; i++)
        {
            if (this.PlayerStats[i].Strokes == lowestStrokes)
            {
                winners.Add(i);
            }
        }
    }

    public void PlayerFinished(int playerNumber, int score)
    {
        finishedPlayers[playerNumber] = true;
        PlayerStats[playerNumber].FinalScore = score;

        bool allFinished = true;

        foreach (var finish in finishedPlayers)
        {
            if (!finish)
            {
                allFinished = false;
                break;
            }
        }

        // Single-player finishes on the first call; multiplayer waits until all four flags are
        // set, whether or not four players joined.
        if (!CommandLineArgs.IsMultiplayer || allFinished)
        {
            // Clears the flags before the coroutine starts, so finishes in a later round are
            // counted from scratch.
            for (int i = 0; i < finishedPlayers.Length; i++)
            {
                finishedPlayers[i] = false;
            }

            StartCoroutine(FinishGame());
        }
    }

    /// <summary>
    /// Place is one plus the count of players with a strictly higher FinalScore, so ties share a
    /// place; for scores 10, 20, 20, 5 both 20s get place 1 and the 10 gets place 3.
    /// </summary>
    public int GetPlace(int playerNumber)
    {
        int place = 1;
        int finalScore = PlayerStats[playerNumber].FinalScore;

        foreach (var stat in PlayerStats)
        {
            if (stat.FinalScore > finalScore)
            {
                place += 1;
            }
        }

        return place;
    }

    /// <summary>
    /// Only single-player calls the server, so in multiplayer waiting stays false and the coroutine
    /// pauses just for the fixed delay.
    /// </summary>
    IEnumerator FinishGame()
    {
        bool waiting = false;
        bool useDailyChallengeWinFlow = false;

        if (!CommandLineArgs.IsMultiplayer)
        {
            var victoryOverlay = GameObject.FindGameObjectWithTag("VictoryOverlay");
            var isDailyChallengeAttempt = MainController.IsDailyChallengeAttempt;

            waiting = true;
            CloudScriptFunctions.EndGame(GamePlayerManager.LocalPlayer.GameStats,
                (result) =>
                {
                    // Adds the server-reported gold to the local balance straight away, without a
                    // fresh inventory fetch.
                    DataStore.LocalPlayerData.Gold += result.GoldWon;

                    if(MainController.IsDailyChallengeAttempt && result.HasWon)
                    {
                        useDailyChallengeWinFlow = true;
                        // On a daily challenge win, waiting is cleared only after the star/enemy
                        // chest request completes, so the chest screen is not opened before that
                        // data has arrived.
                        PlayFabManager.GetStarEnemyChest(() =>
                        {
                            waiting = false;
                        });
                    }
                    else
                    {
                        waiting = false;
                    }

                    Debug.Log("EndGame Success!");
                },
        
                () =>
                { 
                    // A failed request also clears waiting, so the game still ends through the
                    // normal exit path.
                    waiting = false;
                    Debug.Log("EndGame failure!");
                });
        }

        // Waits the full delay first and only then polls for the server reply, so the end screen
        // shows for at least five seconds.
        yield return new WaitForSeconds(GameFinishWaitSeconds);

        while (waiting)
        {
            yield return null;
        }

        if (useDailyChallengeWinFlow)
        {
            mainController.ShowDailyChallengeInfo();

            yield return new WaitForSeconds(GameFinishWaitSeconds);

            // Destroys the player manager, which outlives scene loads, before going to the chest
            // screen so it does not carry over.
            var playerManager = GameObject.FindObjectOfType<GamePlayerManager>();
            if (playerManager != null)
            {
                Destroy(playerManager.gameObject);
            }

            mainController.TransitionToChestScreen(MainController.ChestType.DAILY_CHALLENGE);
        }
        else
        {
            // LocalPlayer can be null when the manager or its players are gone, hence the check
            // before exiting.
            var gamePlayer = GamePlayerManager.LocalPlayer;

            if (gamePlayer != null)
            {
                gamePlayer.GolfController.ExitGame();
            }
        }
    }
}
