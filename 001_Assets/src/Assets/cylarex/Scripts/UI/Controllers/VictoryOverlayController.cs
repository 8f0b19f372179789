/*
 * Shows each player's name, strokes, kills and gold on the end-of-game overlay and passes results
 * to the GameFinishController. Start binds each player panel's child texts by name and collects
 * the GamePlayer objects once. Update then rewrites every panel each frame from those players'
 * stats. Results are passed on only when a player's stroke count changes, and the exit button
 * leaves the game through the local player's GolfController.
 */
using UnityEngine;
using UnityEngine.UI;

public class VictoryOverlayController : MonoBehaviour
{
    #region Variables
    #region References
    GameFinishController gameFinishController;
    #endregion References

    #region PlayerResults
    private struct PlayerResults
    {
        public Image avatar;
        public Text name;
        public Text strokes;
        public Text ninjasKilled;
        public Text gold;

        public int strokesData;
        public int ninjasKilledData;
        public int goldData;
    };
    /// <summary>
    /// One slot per possible player, indexed by each player's PlayerNumber.
    /// </summary>
    private PlayerResults[] playerResults = new PlayerResults[GamePlayerManager.PlayersPerGame];
    #endregion PlayerResults

    public GameObject[] players;
    private GamePlayer[] gamePlayers;
    #endregion Variables

    #region MonoBehaviour
    // Use this for initialization
    void Start()
    {
        SetupPlayers();
        gameFinishController = FindObjectOfType<GameFinishController>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateScores();
    }
    #endregion MonoBehaviour

    #region  Init
    private void SetupPlayers()
    {
        var index = 0;

        foreach (var player in players)
        {
            // Outside multiplayer only the first panel is used. The other panels are hidden but
            // still advance index, so panels and slots stay aligned.
            if (index > 0 && !CommandLineArgs.IsMultiplayer)
            {
                player.SetActive(false);
                index += 1;
                continue;
            }

            playerResults[index].avatar = GeneralFunctions.SearchHierarchy(player.transform, "Avatar").GetComponent<Image>();
            playerResults[index].name = GeneralFunctions.SearchHierarchy(player.transform, "Name").GetComponent<Text>();
            playerResults[index].strokes = GeneralFunctions.SearchHierarchy(player.transform, "StrokesNumber").GetComponent<Text>();
            playerResults[index].ninjasKilled = GeneralFunctions.SearchHierarchy(player.transform, "KilledNumber").GetComponent<Text>();
            playerResults[index].gold = GeneralFunctions.SearchHierarchy(player.transform, "GoldNumber").GetComponent<Text>();
            playerResults[index].strokesData = 0;
            playerResults[index].ninjasKilledData = 0;
            playerResults[index].goldData = 0;
            index += 1;
        }

        // Players are gathered only once, here, so a GamePlayer created later never appears on the
        // overlay.
        gamePlayers = FindObjectsOfType<GamePlayer>();
    }
    #endregion Init

    private void UpdateScores()
    {
        foreach (var player in gamePlayers)
        {
            var playerNumber = player.GolfController.PlayerNumber;
            var strokes = player.GameStats.Strokes;
            var ninjasKilled = player.GameStats.NinjasKilled;
            var name = player.DisplayName;
            var gold = player.GameStats.CoinsCollected;
            var ballDistanceTraveled = player.GameStats.BallDistanceTraveled;

            // PlayerNumber must point at a slot that SetupPlayers filled in; otherwise the text
            // fields are missing.
            playerResults[playerNumber].strokes.text = strokes.ToString();
            playerResults[playerNumber].ninjasKilled.text = ninjasKilled.ToString();
            playerResults[playerNumber].name.text = name;
            playerResults[playerNumber].gold.text = gold.ToString();

            // strokesData starts at 0, so the first report goes out once a player's strokes differ
            // from 0, and after that on each change.
            if (playerResults[playerNumber].strokesData != strokes)
            {
                playerResults[playerNumber].strokesData = strokes;
                gameFinishController.SetPlayerStats(playerNumber, name, strokes, ninjasKilled, gold, ballDistanceTraveled);
            }
        }
    }

    #region ButtonFunctions
    public void ExitGame()
    {
        foreach (var player in gamePlayers)
        {
            // Only the first local player found exits.
            if (MonobehaviourExtensions.IsLocalPlayer(player.GolfController))
            {
                player.GolfController.ExitGame();
                return;
            }
        }
    }
    #endregion ButtonFunctions
}
