using PlayFab;
using PlayFab.ClientModels;
using Xunit;

public class MenuTests
{
    static MainMenuController Menu(string folder = null)
    {
        folder = Game.Start(folder);
        PlayFabManager.IsNewPlayer = false;
        Game.Start(folder);
        return Game.Find<MainMenuController>();
    }

    // A player who has won daily challenges and bought wooden chests, all opened: gold, gems and shards to spend.
    static void Winnings()
    {
        Cloud("giveStars", new { starCount = 8 });
        for (int i = 0; i < 4; i++)
            Cloud("endGame", new { resort = 1, hole = 1, score = 40, strokes = 3, coins = 1000, dailyChallenge = true, dailyChallengeServerId = 1 });
        for (int i = 0; i < 5; i++)
            PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest { ItemId = "WoodenChest", Price = 200, VirtualCurrency = "GC" }, r => { }, e => { });
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), r => r.Inventory.FindAll(i => i.ItemClass == "Chest").ForEach(c =>
            PlayFabClientAPI.UnlockContainerInstance(new UnlockContainerInstanceRequest { ContainerItemInstanceId = c.ItemInstanceId }, u => { }, e => { })), e => { });
    }

    // A tap on the first active T that matches, as the Launcher's call does it; then a second of frames.
    static void Tap<T>(System.Func<T, bool> which, string method) where T : UnityEngine.Component
    {
        var all = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(UnityEngine.Object.FindObjectsOfType<T>(), c => c.gameObject.activeInHierarchy));
        Game.Call(typeof(T).Name + ":" + all.FindIndex(c => which(c)) + "." + method);
        UnityEngine.Host.Run(1);
    }

    static void Cloud(string function, object parameters)
    {
        PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = function, FunctionParameter = parameters }, r => { }, e => Assert.Fail(e.ErrorMessage));
    }

    [Fact]
    public void GearUnlocksUpgradesComparesAndEquipsClubs()
    {
        var folder = Game.Start();
        Winnings();
        var menu = Menu(folder);
        menu.GoToGearScreen();
        UnityEngine.Host.Run(1);
        Tap<ClubController>(c => c.clubNameText.text == "Dragon Driver", "ClubSelected");
        Tap<ClubController>(c => c.clubNameText.text == "Dragon Driver", "ClubSelected");
        Tap<ClubCompareController>(c => true, "ClickAccept");
    }
}
