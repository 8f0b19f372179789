/*
 * Keeps direction arrows around the running character that point toward the ball and toward
 * registered enemies while the player is in running mode. An enter-game-mode event for this
 * controller's own player sets the state. Running mode spawns the ball pointer, and golf mode
 * destroys every pointer. Outside code registers and unregisters enemies through AddEnemyPointer
 * and RemoveEnemyPointer; each enemy gets a world-space arrow under this object and a UI arrow on
 * the tagged canvas. Each running-mode frame, the world arrows sit above the runner and turn to
 * face their targets on the horizontal plane. The matching UI arrows are rolled by their yaw
 * difference from the camera's heading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PointerController : MonoBehaviour {

	[Header("Controllers")]
	public GamePlayer gamePlayer;
	public RunningBehavior runningBehavior;
	public GolfController golfController;

	[Header("Object References")]
	public GameObject ball;
	public GameObject runNinja;

	/// <summary>
	/// Camera yaw in degrees, refreshed every running-mode frame and used as the reference heading
	/// when rotating UI arrows.
	/// </summary>
	private float forwardAngle = 0;
	private float backwardAngle = 0;

	[Header("Properties")]
	public float maxAngle;
	/// <summary>
	/// Vertical lift added to the runner's position when placing every world arrow.
	/// </summary>
	public float heightOffset;

	private enum GameState {GOLF, RUNNING};
	/// <summary>
	/// Starts as GOLF, the enum's default value, so Update does nothing until a running-mode event
	/// arrives.
	/// </summary>
	private GameState state;

	/// <summary>
	/// Ties one tracked enemy to its pair of arrow objects so both can be destroyed together.
	/// </summary>
	private struct EnemyPointer {
		public GameObject enemy;
		public GameObject worldPointer;
		public GameObject uiPointer;
	};

	public enum EnemyType {
		SAMURAI,
		BIGSAMURAI,
		BOMB,
		ARCHER,
		DARK
	}

	private List<EnemyPointer> enemyPointers = new List<EnemyPointer>();

	private GameObject ballPointerPrefab;
	private GameObject enemyPointerPrefab;

	private GameObject ballPointer;
	private GameObject pointerCanvas;
	private GameObject uiBallPointer;

	private GameObject uiBallPointerPrefab;
	private GameObject uiDefaultEnemyPointerPrefab;
	private GameObject uiDarkEnemyPointerPrefab;
	private GameObject uiArcherEnemyPointerPrefab;
	private GameObject uiBigEnemyPointerPrefab;
	private GameObject uiBombPointerPrefab;

	private void OnEnable() {
		EventManager.OnEnterGameMode += OnEnterGameMode;
	}

	private void OnDisable() {
		EventManager.OnEnterGameMode -= OnEnterGameMode;
	}

	/// <summary>
	/// Every controller in the scene receives the same static event, so events for other players
	/// are ignored.
	/// </summary>
	private void OnEnterGameMode(GamePlayer player) {
		if (gamePlayer != player) {
			return;
		}

		switch (player.GameMode) {
			case NinjaGameMode.Running:
				state = GameState.RUNNING;
				InitBallPointer();
				break;
			case NinjaGameMode.Golf:
				state = GameState.GOLF;
				RemoveAllPointers();
				break;
		}
	}

	void Start () {
		// Overwrites any inspector-assigned player with the one returned by GetGamePlayer, and
		// OnEnterGameMode compares against this reference.
		gamePlayer = this.GetGamePlayer();
		// All UI arrows are parented to the first object tagged BallPointer, so the Instantiate
		// calls below depend on it being found here.
		pointerCanvas = GameObject.FindGameObjectWithTag("BallPointer");

		ballPointerPrefab = Resources.Load<GameObject>("GolfGameObjects/GolfPointer");
		enemyPointerPrefab = Resources.Load<GameObject>("GolfGameObjects/EnemyPointer");
		uiBallPointerPrefab = Resources.Load<GameObject>("UI/Prefabs/UIBallPointer");
		uiDefaultEnemyPointerPrefab = Resources.Load<GameObject>("UI/Prefabs/UIEnemyPointer");
		uiDarkEnemyPointerPrefab = Resources.Load<GameObject>("UI/Prefabs/UIDarkEnemyPointer");
		uiBigEnemyPointerPrefab = Resources.Load<GameObject>("UI/Prefabs/UIBigEnemyPointer");
		uiBombPointerPrefab = Resources.Load<GameObject>("UI/Prefabs/UIBombPointer");
		uiArcherEnemyPointerPrefab = Resources.Load<GameObject>("UI/Prefabs/UIArcherEnemyPointer");
	}

	// Update is called once per frame
	void Update () {
		if (state == GameState.RUNNING) {
			forwardAngle = Camera.main.transform.eulerAngles.y;
			backwardAngle = (forwardAngle + 180) % 360;

			UpdateBallPointer();

			UpdateEnemyPointers();
		}
	}

	private void InitBallPointer() {
		// Remote players keep a null ballPointer, which makes UpdateBallPointer return early for
		// them.
		if (golfController.IsLocalPlayer()) { //dont make ball pointer for other players
			ballPointer = Instantiate(ballPointerPrefab, this.transform);
			uiBallPointer = Instantiate(uiBallPointerPrefab, pointerCanvas.transform);
		}
	}
	
	/// <summary>
	/// Relies on Start having loaded the prefabs and found the canvas. All enemy types share one
	/// world arrow prefab, and only the UI arrow differs by type.
	/// </summary>
	public void AddEnemyPointer(GameObject enemy, EnemyType type) {
		EnemyPointer pointer;
		pointer.enemy = enemy;
		GameObject worldPointer = Instantiate(enemyPointerPrefab, this.transform);
		pointer.worldPointer = worldPointer;

		switch (type) {
			case EnemyType.SAMURAI:
				pointer.uiPointer = Instantiate(uiDefaultEnemyPointerPrefab, pointerCanvas.transform);
				break;
			case EnemyType.BIGSAMURAI:
				pointer.uiPointer = Instantiate(uiBigEnemyPointerPrefab, pointerCanvas.transform);
				break;
			case EnemyType.BOMB:
				pointer.uiPointer = Instantiate(uiBombPointerPrefab, pointerCanvas.transform);
				break;
			case EnemyType.DARK:
				pointer.uiPointer = Instantiate(uiDarkEnemyPointerPrefab, pointerCanvas.transform);
				break;
			case EnemyType.ARCHER:
				pointer.uiPointer = Instantiate(uiArcherEnemyPointerPrefab, pointerCanvas.transform);
				break;
			default:
				// Unlisted types get an empty placeholder object, so every struct field is
				// assigned and later Destroy and SetActive calls have an object to act on.
				pointer.uiPointer = new GameObject("uiPointer");
				break;
		}
		

		enemyPointers.Add(pointer);
	}

	public void RemoveEnemyPointer(GameObject enemy) {
		// Stops after the first entry for the given enemy, and an enemy that was never registered
		// leaves the list unchanged.
		for (int i = 0; i < enemyPointers.Count; i++) {
			if (enemyPointers[i].enemy == enemy) {
				Destroy(enemyPointers[i].worldPointer);
				Destroy(enemyPointers[i].uiPointer);
				enemyPointers.Remove(enemyPointers[i]);
				return;
			}
		}
	}

	private void RemoveAllPointers() {
		Destroy(ballPointer);
		Destroy(uiBallPointer);
		foreach(EnemyPointer pointer in enemyPointers) {
			Destroy(pointer.worldPointer);
			Destroy(pointer.uiPointer);
		}
		// The list is cleared after the loop because a List cannot be modified while foreach is
		// iterating it.
		enemyPointers.Clear();
	}

	private void UpdateBallPointer() {
		// Unity's overloaded bool test is false both when no pointer was made and after
		// RemoveAllPointers destroyed it.
		if (!ballPointer) {
			return;
		}

		// set the position of the ballPointer to the position
		// of the player with a small height offset
		Vector3 position = runNinja.transform.position;
		position.y += heightOffset;
		ballPointer.transform.position = position;

		ballPointer.transform.LookAt(ball.transform.position);

		// zero out the x and z axis
		Vector3 eulerAngles = ballPointer.transform.eulerAngles;
		eulerAngles.x = 0;
		eulerAngles.z = 0;
		ballPointer.transform.eulerAngles = eulerAngles;

		// rotate the corresponding uiPointer
		float angle = Mathf.DeltaAngle(ballPointer.transform.eulerAngles.y, forwardAngle);
		eulerAngles = uiBallPointer.transform.eulerAngles;
		eulerAngles.z = angle;
		uiBallPointer.transform.eulerAngles = eulerAngles;
	}

	private void UpdateEnemyPointers() {
		// Every registered enemy must still exist, because its transform is read here. Enemies are
		// expected to be removed through RemoveEnemyPointer before they are destroyed.
		foreach (EnemyPointer pointer in enemyPointers) {
			Vector3 position = runNinja.transform.position;
			position.y += heightOffset;
			pointer.worldPointer.transform.position = position;

			// rotate the world pointer to look at the enemy
			pointer.worldPointer.transform.LookAt(pointer.enemy.transform.position);
			Vector3 eulerAngles = pointer.worldPointer.transform.eulerAngles;
			eulerAngles.x = 0;
			eulerAngles.z = 0;
			pointer.worldPointer.transform.eulerAngles = eulerAngles;

			// check if the enemy is on the screen
			Renderer renderer = pointer.enemy.GetComponentInChildren<Renderer>();
			if (renderer) {

				// isVisible is true when any camera renders the object, so the UI arrow appears
				// only for enemies that no camera can see.
				if (!renderer.isVisible) {
                    // set the ui pointer to active
                    pointer.uiPointer.gameObject.SetActive(true);
                    // rotate the ui pointer to the position of the world pointer
                    float angle = Mathf.DeltaAngle(pointer.worldPointer.transform.eulerAngles.y, forwardAngle);
                        eulerAngles = pointer.uiPointer.transform.eulerAngles;
                        eulerAngles.z = angle;
                        pointer.uiPointer.transform.eulerAngles = eulerAngles;
				}
				else {
					pointer.uiPointer.gameObject.SetActive(false);
				}
			}
		}
	}
}
