/*
 * Synchronises a ninja's position and rotation over the network. For the local player, Update
 * samples the golf or running model tickRate times per second. It sends a sample through
 * CallCmdSyncTransform only when the player has moved at least moveThreshold. For remote players,
 * Sync queues each received pose stamped with its arrival time. UpdateRemotePlayer plays the queue
 * back by interpolating between consecutive samples on its own clock, interpolateTime, which
 * starts at the first sample's timestamp. Both halves stop when the game is not multiplayer or
 * once it is over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class TransformSync : MonoBehaviour
{
    [SerializeField] private int tickRate = 5; //positions per second
    [SerializeField] private float moveThreshold = 0.01f; //minimum units moved to warrant network update
    
    private float tickTime;
    private float timeElapsed;
    private readonly Queue<TimedPosition> positions = new Queue<TimedPosition>();
    private TimedPosition nextPos;
    private TimedPosition currentPos;
    private float interpolateTime;
    private RunningBehavior runNinja;
    private GolfNinjaBehavior golfNinja;
    private GamePlayer gamePlayer;
    private bool isLocalPlayer;
    private Vector3 lastPosition;

    private void Start()
    {
        runNinja = GetComponentInChildren<RunningBehavior>();
        golfNinja = GetComponentInChildren<GolfNinjaBehavior>();
        gamePlayer = GetComponentInChildren<GamePlayer>();
        // With the default tickRate of 5, tickTime is 0.2 s. A tickRate of 0 makes it infinite, so
        // nothing is ever sent.
        tickTime = 1f / tickRate; //tick time for units per second
        isLocalPlayer = this.IsLocalPlayer();
    }

    private void Update()
    {
        if (!CommandLineArgs.IsMultiplayer || gamePlayer.IsGameOver)
            return;

        if(isLocalPlayer)
            UpdateLocalPlayer();
        else
            UpdateRemotePlayer();
    }

    private void UpdateLocalPlayer()
    {
        timeElapsed += Time.deltaTime;
        if (timeElapsed >= tickTime)
        {
            // Resetting to zero instead of subtracting tickTime drops the overshoot, so sends come
            // slightly less often than tickRate.
            timeElapsed = 0f;
            Vector3 position;
            Vector3 rotation;
            if (gamePlayer.GameMode == NinjaGameMode.Golf)
            {
                position = golfNinja.transform.position;
                rotation = golfNinja.parent.transform.rotation.eulerAngles;
            }
            else
            {
                position = runNinja.transform.position;
                rotation = runNinja.transform.rotation.eulerAngles;
            }
            // Only the distance moved is checked, so a change in rotation alone is never sent.
            if (Vector3.Distance(position, lastPosition) >= moveThreshold)
            {
                NetworkPlayer.LocalNetworkPlayer.CallCmdSyncTransform(position, rotation);
                lastPosition = position;
            }
        }
        
    }
    
    public void UpdateRemotePlayer()
    {
        // Jump and attack updates run every frame for remote ninjas, even when no pose samples are
        // queued.
        if (runNinja.IsJumping())
        {
            runNinja.UpdateJump();
        }
        if (runNinja.IsAttacking())
        {
            runNinja.UpdateAttacking();
        }
        if (positions.Count == 0)
            return;
        // The first sample only anchors the playback clock. Interpolation starts on the next call.
        if (currentPos == null)
        {
            currentPos = positions.Dequeue();
            interpolateTime = currentPos.timestamp;
            return;
        }
        // Skips samples that are older than the playback clock, shifting each into currentPos,
        // until nextPos is at or ahead of interpolateTime. If the queue runs dry, it waits for
        // more.
        while (nextPos == null || nextPos.timestamp < interpolateTime)
        {
            if(positions.Count == 0)
                return;
            if (nextPos != null)
                currentPos = nextPos;
            nextPos = positions.Dequeue();
        }

        // The value is the fraction of one tick elapsed since currentPos. For example, currentPos
        // at 10.0 s, interpolateTime 10.1 s and tickTime 0.2 s give 0.5, halfway to nextPos. It
        // assumes samples arrive tickTime apart, and Lerp clamps values above 1.
        float value = (interpolateTime - currentPos.timestamp) / tickTime;
        golfNinja.transform.position = Vector3.Lerp(currentPos.position, nextPos.position, value);
        runNinja.transform.position = Vector3.Lerp(currentPos.position, nextPos.position, value);
        // The running animation plays only when the two samples are more than 0.01 units apart.
        bool movingThisUpdate = Vector3.Distance(nextPos.position, currentPos.position) > 0.01f;
        runNinja.UpdateRemotePlayerAnims(movingThisUpdate);
        golfNinja.parent.transform.rotation = Quaternion.Lerp(Quaternion.Euler(currentPos.rotation), Quaternion.Euler(nextPos.rotation), value);
        runNinja.transform.rotation = Quaternion.Lerp(Quaternion.Euler(currentPos.rotation), Quaternion.Euler(nextPos.rotation), value);
        interpolateTime += Time.deltaTime;
        // Once a full tick has played, nextPos becomes current, and the clock is pulled forward to
        // its timestamp if it lags behind.
        if (value >= 1f)
        {
            currentPos = nextPos;
            nextPos = null;
            if (interpolateTime < currentPos.timestamp)
                interpolateTime = currentPos.timestamp;
        }
    }

    public void Sync(Vector3 position, Vector3 rotation)
    {
        // The local player sends its own pose and ignores incoming ones.
        if (isLocalPlayer)
            return;
        // Stamped with the local arrival time, not the send time, so network jitter shows up in
        // the spacing between samples.
        var p = new TimedPosition
        {
            position = position,
            rotation = rotation,
            timestamp = Time.time
        };
        positions.Enqueue(p);
    }

    private partial class TimedPosition
    {
        /// <summary>
        /// Time.time on the receiving client when the sample was queued.
        /// </summary>
        public float timestamp;
        public Vector3 position;
        public Vector3 rotation;
    }
}
