/*
 * Fills the profile popup. The name and the avatar of the current skin are set at once. Player
 * statistics are then requested from PlayFabManager, and SetPlayerStats fills in the level, the
 * exp bar and the totals. The stats dictionary must hold the keys Exp, Strokes, EnemyKills,
 * CoinsCollected, BallDistanceTraveled and GamesPlayed, because the indexer throws
 * KeyNotFoundException when a key is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using NGCore.Data;

public class ProfilePopupController : MonoBehaviour
{
    [Header("References")]
    public Text nameText;
    public Image avatarImage;
    public Slider expSlider;
    public Text levelText;
    public Text strokesText;
    public Text enemyText;
    public Text coinsText;
    public Text yardageText;
    public Text gamesPlayedText;

    private PlayFabManager pfm;

    // Use this for initialization
    private void Start()
    {
        pfm = FindObjectOfType<PlayFabManager>();
        SetInfo();
        GetPlayerStats();
    }

    private void SetInfo()
    {
        nameText.text = PlayFabManager.DisplayName;
        avatarImage.sprite = NinjaSkinLoader.GetAvatar(DataStore.LocalPlayerData.Inventory.CurrentSkin.CatalogData.ItemId);
    }

    private void GetPlayerStats()
    {
        pfm.GetPlayerStatistics(SetPlayerStats);
    }

    public void SetPlayerStats(Dictionary<string, int> stats)
    {
        int level = Leveling.GetLevelFromExp(stats["Exp"]);
        levelText.text = "Level " + level;

        // The bar shows the exp earned past the start of the current level over the exp that level
        // needs. For example, 150 exp with 100 needed to reach the level and 200 to level up gives
        // 50 / 200 = 0.25. The divisor is a float, so the division is not truncated.
        int levelExp = stats["Exp"] - Leveling.GetExpForLevel(level);
        float progressForNextLevel = Leveling.GetExpForLevelUp(level);
        expSlider.value = levelExp / progressForNextLevel;

        strokesText.text = stats["Strokes"].ToString();
        enemyText.text = stats["EnemyKills"].ToString();
        coinsText.text = stats["CoinsCollected"].ToString();
        yardageText.text = stats["BallDistanceTraveled"].ToString();
        gamesPlayedText.text = stats["GamesPlayed"].ToString();
    }
}
