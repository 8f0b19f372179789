using System;
using UnityEngine;

// A computer player that fills a multiplayer game: it takes its GamePlayer's golf shots and runs it to the ball.
public class BotPlayer : MonoBehaviour
{
    [Serializable]
    public class BotSyncData
    {
        public string DisplayName;
        public int PlayerNumber;
        public string CurrentSkinName;
    }

    private const float ShotDelay = 2f;
    private const float PuttDistance = 82f; // how far a full-power putt rolls on the green: 25^2 / (2 * 3.8), the square of the power

    private GamePlayer _gamePlayer;
    private bool _running;
    private float _shotTimer;

    public void Create(GamePlayer gamePlayer, BotSyncData botData)
    {
        _gamePlayer = gamePlayer;
    }

    private void Update()
    {
        if (_gamePlayer == null || _gamePlayer.IsGameOver)
        {
            return;
        }

        if (_gamePlayer.GameMode == NinjaGameMode.Running)
        {
            UpdateRunning();
        }
        else if (_gamePlayer.GameMode == NinjaGameMode.Golf)
        {
            _running = false;
            UpdateGolf();
        }
    }

    private void UpdateRunning()
    {
        var runner = _gamePlayer.RunningBehavior;

        // Set each frame, as the player's stick sets the player's velocity: a knock-back the locomotion adds to it then passes
        Vector3 toBall = _gamePlayer.Ball.transform.position - runner.transform.position;
        toBall.y = 0f;
        runner.SetBotHeading(toBall);

        if (!_running)
        {
            _running = true;
            runner.InitBot();
        }

        runner.UpdateBotLocomotion();
        runner.CheckHasBotReachedBall();
    }

    // Waits a moment, then takes the club that carries closest to the hole and shoots along the heading the golf
    // controller set up (toward the hole) with the power that distance needs
    private void UpdateGolf()
    {
        var golf = _gamePlayer.GolfController;

        if (golf.isShotTaken())
        {
            _shotTimer = 0f;
            return;
        }

        _shotTimer += Time.deltaTime;
        if (_shotTimer >= ShotDelay)
        {
            _shotTimer = 0f;
            float distance = Vector3.Distance(_gamePlayer.Ball.transform.position, golf.holeLocation);
            var club = golf.SetClubClosestToFlag();
            golf.SetCurrentClub(club.club, true);
            float power = golf.IsPutting() ? Mathf.Sqrt(distance / PuttDistance) : distance / club.distance;
            golf.StartShot(Mathf.Clamp(power, 0f, 1f), 0f);
        }
    }
}
