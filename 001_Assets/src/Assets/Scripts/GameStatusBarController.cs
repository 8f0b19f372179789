/*
 * Holds the in-game HUD entry of each player. Start finds the Name, Avatar and StrokesNumber
 * children under each player object, caches them and then sets IsReady. SetupPlayer and
 * UpdatePlayerStrokes write into those cached entries by player index. They need IsReady and an
 * index below both players.Length and GamePlayerManager.PlayersPerGame.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStatusBarController : MonoBehaviour
{
    private struct PlayerHUD{
        public Text             name;
        public Image            avatar;
        public Text             strokes;
    }

    public GameObject[]         players;

    public bool                 IsReady {get; set;}

    /// <summary>
    /// Sized by GamePlayerManager.PlayersPerGame, so players must not have more entries than that.
    /// </summary>
    PlayerHUD[]                 playerHUDs = new PlayerHUD[GamePlayerManager.PlayersPerGame];

    // Start is called before the first frame update
    void Start()
    {
        InitPlayers ();
    }

    // ################################### METHODS ##################################
    #region ========== METHODS ==========

    private void InitPlayers(){
        for(int i = 0; i < players.Length; i++){
            // Outside multiplayer every player after the first is hidden, but its references are
            // still cached.
            if(i > 0 && !CommandLineArgs.IsMultiplayer){
                players [i].SetActive (false);
            }
            playerHUDs [i].name = GeneralFunctions.SearchHierarchy (players [i].transform, "Name").GetComponent<Text>();
            playerHUDs [i].avatar = GeneralFunctions.SearchHierarchy (players [i].transform, "Avatar").GetComponent<Image>();
            playerHUDs [i].strokes = GeneralFunctions.SearchHierarchy (players [i].transform, "StrokesNumber").GetComponent<Text>();
        }

        IsReady = true;
    }

    public void SetupPlayer(int playerNumber, string displayName, string skinName){
        playerHUDs [playerNumber].name.text = displayName;
        Sprite avatar = NinjaSkinLoader.GetAvatar (skinName);
        // A skin without an avatar leaves the current sprite in place.
        if(avatar != null)
        {
            playerHUDs[playerNumber].avatar.sprite = avatar;
        }
    }

    public void UpdatePlayerStrokes(int playerNumber, int strokes){
        playerHUDs [playerNumber].strokes.text = strokes.ToString();
    }

    #endregion ======== END METHODS ========
}
