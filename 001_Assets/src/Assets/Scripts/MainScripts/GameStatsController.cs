/*
 * Tracks one player's round statistics and, for the local player in a multiplayer game, sends
 * strokes, kills and coins to the network in throttled batches. Stroke, kill and coin changes and
 * TimeOut raise a pending flag. Update counts frame time only while that flag is set; once a
 * second has passed, it clears the flag and sends the current values through
 * NetworkPlayer.LocalNetworkPlayer. Several changes within that second therefore go out as one
 * update. Ball distance is not part of the update. FinishGame replaces the running score with the
 * value from Score.GetTotalScore.
 */
using System;
using UnityEngine;

public class GameStatsController : MonoBehaviour {
	private MainController mainController;

	private int _score;
	private float _time;
	private const float fourMinutes = 240;
	private bool multiplayerUpdateRequested;
	private float multiplayerUpdateTimer;
	private const float MultiplayerUpdateDelay = 1f;

	private bool doubleCoins;
	private int parStars;
	public int Strokes { get; set; }
	public int NinjasKilled { get; set; }
	public int CoinsCollected { get; set; }
	public float BallDistanceTraveled { get; private set; }

	public int TotalScore {
		get { return _score; }
	}

	public TimeSpan TotalTime {
		// Truncates to whole seconds, so 125.7 becomes 0:02:05.
		get { return new TimeSpan(0, 0, (int)_time); }
	}

	public bool IsLocalPlayerStats { get; set; }
	// Use this for initialization

	void Start () {
		Strokes = 0;
		NinjasKilled = 0;
		CoinsCollected = 0;
		BallDistanceTraveled = 0;
		_score = 0;
		mainController = FindObjectOfType<MainController>();
	}
	// Update is called once per frame
	void Update () {
		if (!IsLocalPlayerStats || !multiplayerUpdateRequested)
			return;

		multiplayerUpdateTimer += Time.deltaTime;
		if (multiplayerUpdateTimer >= MultiplayerUpdateDelay)
		{
			multiplayerUpdateRequested = false;
			multiplayerUpdateTimer = 0;
			SendMultiplayerDataUpdate();
		}
	}

	void SendMultiplayerDataUpdate()
	{
		NetworkPlayer.LocalNetworkPlayer.CallCmdSetPlayerStatsData(Strokes, NinjasKilled, CoinsCollected);
	}

	public void IncStrokes() {
		Strokes++;
		multiplayerUpdateRequested = IsLocalPlayerStats && CommandLineArgs.IsMultiplayer;
	}
	public void IncNinjasKilled() {
		NinjasKilled++;
		multiplayerUpdateRequested = IsLocalPlayerStats && CommandLineArgs.IsMultiplayer;
		// This running score is overwritten, not added to, when FinishGame runs.
		_score += 2;
	}

	public void IncCoinsCollected() {
		if(doubleCoins)
			CoinsCollected += 2;
		else
			CoinsCollected++;
		multiplayerUpdateRequested = IsLocalPlayerStats && CommandLineArgs.IsMultiplayer;
	}

	public void IncBallDistance(float shot) {
		BallDistanceTraveled += shot;
	}
	
	public void TimeOut() {
		Strokes += 100;
		multiplayerUpdateRequested = IsLocalPlayerStats && CommandLineArgs.IsMultiplayer;
	}

	public void ActivateDoubleCoins() {
		doubleCoins = true;
	}
	
	public void DeactivateDoubleCoins() {
		doubleCoins = false;
	}

	public void FinishGame(float time) {
		_time = time;
		_score = Score.GetTotalScore(Strokes, MainController.CourseInfo.par, ( int ) time, NinjasKilled);
	}

	private void StartSequence(CloudScriptFunctions.GiveStarsResult result) {
	}

	public void FailedSequence() {
	}
}
