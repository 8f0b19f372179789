/// <summary>
/// Holds one player's profile state: the inventory, gold and gem balances, star and kill counters
/// with their chest countdowns in seconds, challenge tickets and the daily challenge. The
/// constructor creates an empty inventory.
/// </summary>
public class PlayerData
{
    public PlayerInventory Inventory { get; set; }
    public int Gold { get; set; }
    public int Gems { get; set; }

    public int CurrentStars { get; set; }
    public long SecondsRemainingStarChest { get; set; }

    public int CurrentEnemiesKilled { get; set; }
    public long SecondsRemainingNinjasKilledChest { get; set; }

    public int DailyChallengeTicketCount { get; set; }

    public NGCore.DailyChallenge.DailyChallenge DailyChallenge { get; set; }

    public PlayerData()
    {
        Inventory = new PlayerInventory();
    }
}
