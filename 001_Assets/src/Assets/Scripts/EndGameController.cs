/*
 * Runs the end-of-round reward screen. Awake reads the finished round from MainController and
 * GamePlayerManager, turns strokes against par into stars, and sends kills and stars to
 * CloudScriptFunctions; the results panel slides in once the star call answers. The panels then
 * call back in turn: SlideInFinish slides in the chest, ChestSlideFinished flies kill icons and
 * StartStars flies star icons. Update counts both chest timers down each second, and the flying
 * icons read those timers on arrival. Without a MainController, the inspector debug fields supply
 * the data and no server calls are made.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using NGCore.Data;
using System;

public class EndGameController : MonoBehaviour
{
    private MainController mainController;

    [Header("Sections")]
    public EndGameHeader header;
    public EndGameResults results;
    public EndGameChest chest;

    [Header("Prefabs")]
    public GameObject enemyKillPrefab;
    public GameObject starPrefab;
    /// <summary>
    /// Counts of icons already spawned, kept as fields so a repeated start of either coroutine does
    /// not spawn the same icons again.
    /// </summary>
    private int enemiesSpawned = 0;
    private int starsSpawned = 0;
    private float timer;

    public string CourseName { get; private set; }
    public string TourName { get; private set; }
    public int Par { get; private set; } = 0;
	public int ParStars { get; private set; } = 0;
    public int Strokes { get; private set; } = 0;
    public TimeSpan GameTime { get; private set; } = new TimeSpan(0, 0, 0);
    public int EnemiesKilled { get; private set; } = 0;
    public int GoldEarned { get; set; } = 0;

    public long EnemyChestTimeRem { get; private set; }
    public long StarChestTimeRem { get; private set; }

    public ChestInformation StarChest { get { return _starChest; } }
    public ChestInformation EnemyChest { get { return _enemyChest; }}

    private ChestInformation _starChest;
    private ChestInformation _enemyChest;

    /// <summary>
    /// Chest progress for the animation: prevValue is the stored total and newValue adds this
    /// round's kills or stars.
    /// </summary>
    public struct ChestInformation {
        public int prevValue;
        public int newValue;
    }

    // Debug Data
    [Header("Debug")]
    public bool debug = false;

    public string course;
    public string tour;
    public int par;
    public int strokes;
    public int time;     // in seconds
    public int enemiesKilled;
    public int currStars;
    public int chestTime;

    private void Awake()
    {
        // With a MainController the live round is used and debug is forced off. Otherwise the
        // fields below are used only if debug is set; if it is not, nothing is filled and the
        // results panel never starts.
        mainController = FindObjectOfType<MainController>();

        if (mainController)
        {
            debug = false;
            
            CourseName = MainController.CourseInfo.name;
            TourName = "Also Testing";
            Par = MainController.CourseInfo.par;
            Strokes = MainController.RewardInfo.strokes;
            EnemiesKilled = MainController.RewardInfo.enemiesKilled;
            // Fractional seconds are floored, and TimeSpan normalises them, so 125 seconds becomes
            // 2 minutes 5 seconds.
            GameTime = new TimeSpan(0, 0, Mathf.FloorToInt(MainController.RewardInfo.time));
            GoldEarned = GamePlayerManager.LocalPlayer.GameStats.CoinsCollected;

			// Stars from strokes against par: with par 4, 4 strokes give 1, 3 give 2, 2 give 3, 1
			// or 0 give 4, and 5 or more give 0.
			if (Strokes == Par) {
				ParStars = 1;
			} else if (Strokes == (Par - 1)) {
				ParStars = 2;
			} else if (Strokes == (Par - 2)) {
				ParStars = 3;
			} else if (Strokes <= (Par - 3)) {
				ParStars = 4;
			} else {
				ParStars = 0;
			}

			// Both timers are copied before SetupChests runs.
			EnemyChestTimeRem = DataStore.LocalPlayerData.SecondsRemainingNinjasKilledChest;
			StarChestTimeRem = DataStore.LocalPlayerData.SecondsRemainingStarChest;
			SetupChests();
		}
		else if (debug) {
            CourseName = course;
            TourName = tour;
            Par = par;
            Strokes = strokes;
            EnemiesKilled = enemiesKilled;
            GameTime = new TimeSpan(0, 0, time);

            if (Strokes == Par) {
                ParStars = 1;
            } else if (Strokes == (Par - 1)) {
                ParStars = 2;
            } else if (Strokes == (Par - 2)) {
                ParStars = 3;
            } else if (Strokes <= (Par - 3)) {
                ParStars = 4;
            } else {
                ParStars = 0;
            }

            _starChest.prevValue = currStars;
            _starChest.newValue = _starChest.prevValue + ParStars;
            _enemyChest.prevValue = 0;
            _enemyChest.newValue = enemiesKilled;

            EnemyChestTimeRem = chestTime;
            StarChestTimeRem = chestTime;

            // Debug starts the results panel at once, since there is no server reply to wait for.
            StartCoroutine(results.SlideIn());
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;

        // Subtracting one second instead of zeroing keeps the leftover fraction. At most one
        // second is counted per frame, and the timers keep going below zero.
        if (timer >= 1.0f)
        {
            EnemyChestTimeRem -= 1;
            StarChestTimeRem -= 1;

            timer = timer - 1.0f;
        }
    }
    public void SlideInFinish() {
        chest.SlideIn();
    }

    public void ChestSlideFinished() {
        StartCoroutine(NinjaKilledChest());
    }

    private IEnumerator NinjaKilledChest() {
        // One kill icon every 0.1 s; EnemyKillController.SetChest also starts its flight toward
        // the chest.
        while (enemiesSpawned < EnemiesKilled) {
            var child = Instantiate(enemyKillPrefab, results.EnemySpawn);

            var controller = child.GetComponent<EnemyKillController>();
            controller.SetChest(chest);

            enemiesSpawned++;

            yield return new WaitForSeconds(0.1f);
        }
    }

    public void StartStars() {
        StartCoroutine(StartStarChest());
    }

    private IEnumerator StartStarChest() {
        List<EndgameStarController> stars = new List<EndgameStarController>();
        while (starsSpawned < ParStars) {
            // Each star takes its own spawn point, so StarSpawn needs at least ParStars entries,
            // which is at most 4.
            var child = Instantiate(starPrefab, results.StarSpawn[starsSpawned]);

            var controller = child.GetComponent<EndgameStarController>();
            controller.SetChest(chest);
            stars.Add(controller);

            starsSpawned++;

            yield return new WaitForSeconds(0.25f);
        }

        // Do this outside of the previous loop so that all stars have spawned before moving any of them
        yield return new WaitForSeconds(0.5f);
        foreach (var star in stars) {
            star.StartMove();
        }
    }

    public void ExitRewardScreen()
    {
        // Stop here if we are in debug menu
        if (mainController)
        {
            // Only a live round calls PlayFabManager.GetStarEnemyChest and leaves through its
            // EndGame callback; in debug this does nothing.
            PlayFabManager.GetStarEnemyChest(EndGame);
        }
    }

    private void EndGame()
    {
        DeleteGameNinjas();
        mainController.TransitionToMainMenu();
    }

    private void DeleteGameNinjas()
    {
        GamePlayerManager playerManager = FindObjectOfType<GamePlayerManager>();
        if (playerManager != null)
        {
            Destroy(playerManager.gameObject);
        }
    }

    private void SetupChests(){
        SetupEnemyChest();
        SetupStarChest();
    }

    void SetupEnemyChest() {
        _enemyChest.prevValue = DataStore.LocalPlayerData.CurrentEnemiesKilled;
        // The display values are computed locally. The server reply only overwrites the stored
        // kill count and chest wait time, and a failure is only logged.
        _enemyChest.newValue = _enemyChest.prevValue + EnemiesKilled;

        CloudScriptFunctions.UpdateKillChest(EnemiesKilled, delegate(CloudScriptFunctions.UpdateKillChestResult result){
            DataStore.LocalPlayerData.CurrentEnemiesKilled = result.killCount;
            DataStore.LocalPlayerData.SecondsRemainingNinjasKilledChest = result.killChestWaitTime;
        }, delegate{
            Debug.LogError("Failed to update kill chest count");
        });
    }

    void SetupStarChest() {
        _starChest.prevValue = DataStore.LocalPlayerData.CurrentStars;
        _starChest.newValue = _starChest.prevValue + ParStars;

        // In a live round the results panel waits for this reply, through either callback.
        CloudScriptFunctions.GiveStars(ParStars, StartSequence, FailedSequence);
    }

	void StartSequence(CloudScriptFunctions.GiveStarsResult result) {
		DataStore.LocalPlayerData.CurrentStars = DataStore.LocalPlayerData.CurrentStars + ParStars;
		StartCoroutine(results.SlideIn());
	}

    void FailedSequence() {
        // On failure no stars are spawned, since StartStarChest loops up to ParStars, but the
        // panel still slides in.
        ParStars = 0;
        StartCoroutine(results.SlideIn());
    }
}
