using System;
using System.Linq;
using NGCore.Data;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Menus = MainMenuController.MenuScreen;

public class MenuTests
{
    // Games played on the backend, their chests opened: gold, gems and shards to spend.
    static void Winnings()
    {
        Action<PlayFabError> fail = e => Assert.Fail(e.ErrorMessage);
        Cloud("giveStars", new { starCount = 8 });
        Cloud("updateKillChest", new { killCount = 10 });
        for (int i = 0; i < 4; i++)
            Cloud("endGame", new { resort = 0, hole = 1, score = 40, strokes = 3, coins = 1000, dailyChallenge = true, dailyChallengeServerId = 1 });
        for (int i = 0; i < 5; i++)
            PlayFabClientAPI.PurchaseItem(new PurchaseItemRequest { ItemId = "WoodenChest", Price = 200, VirtualCurrency = "GC" }, r => { }, fail);
        PlayFabClientAPI.GetUserInventory(new GetUserInventoryRequest(), r => r.Inventory.FindAll(i => i.ItemClass == "Chest").ForEach(c =>
            PlayFabClientAPI.UnlockContainerInstance(new UnlockContainerInstanceRequest { ContainerItemInstanceId = c.ItemInstanceId }, u => { }, fail)), fail);
    }

    static void Cloud(string function, object parameters) => PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = function, FunctionParameter = parameters }, r => { }, e => Assert.Fail(e.ErrorMessage));

    static void EndGame(object game) => Cloud("endGame", game);

    // The call target of the first active T that matches.
    static string Target<T>(string method, Func<T, bool> which) where T : Component
    {
        return typeof(T).Name + ":" + Game.All<T>().Where(c => c.gameObject.activeInHierarchy).ToList().FindIndex(c => which?.Invoke(c) ?? true) + "." + method;
    }

    // A tap on the first active T that matches, then frames.
    static void Tap<T>(string method, Func<T, bool> which = null, params string[] args) where T : Component
    {
        Game.Do(Target(method, which), 1, args);
    }

    // A tap on the first active T that matches, with no frame after it.
    static void TapNow<T>(string method, Func<T, bool> which) where T : Component
    {
        Game.Call(Target(method, which));
    }

    static PlayerInventory Inventory => DataStore.LocalPlayerData.Inventory;

    [Fact]
    public void ScreensSwapWithTheHeaderAndNoOfferWall()
    {
        Game.StartReturningPlayer();
        var menu = Game.Find<MainMenuController>();
        Assert.Equal(Menus.home, menu.Screen);
        Assert.Contains("Name [ProfileImageController]: " + PlayFabManager.DisplayName, Program.Screen());
        Assert.DoesNotContain("Free gems", Program.Screen());
        foreach (var (go, screen, title) in new[] { ("Gear", Menus.gear, "Gear"), ("Weapon", Menus.weapon, "Weapons"), ("Skin", Menus.skin, "Skin"),
            ("Gift", Menus.gifts, "Gifts"), ("Store", Menus.store, "Store"), ("Rank", Menus.rank, "Leaderboards"), ("Replay", Menus.replay, "Replay") })
        {
            Game.Do("MainMenuController.GoTo" + go + "Screen");
            Assert.Equal(screen, menu.Screen);
            Assert.Contains("Title [ProfileImageController]: " + title, Program.Screen());
        }
        Game.Do("StoreButton:1.OpenStore");
        Assert.Equal(StoreScreenController.Tabs.Gems, Game.Find<StoreScreenController>().CurrentTab);
        Game.Do("StoreScreenController.BackButton");
        Assert.Equal(Menus.home, menu.Screen);
        Assert.Null(Game.Find<StoreScreenController>());
        Assert.DoesNotContain("Title [ProfileImageController]", Program.Screen());
    }

    [Fact]
    public void SettingsRenameFrameRateHelpAndClosedPopupsDestroyed()
    {
        var folder = Game.StartReturningPlayer();
        Game.Do("MainMenuController.OpenPopupSettings", 0.5f);
        Game.Do("SettingsPopupController.OptionsButton", 0.5f);
        Program.Run("type Ninja Master");
        Game.Call("OptionsController.ToggleHighPerformanceMode");
        Assert.Equal(30, Application.targetFrameRate);
        Game.Do("OptionsController.OnExitClicked");
        Assert.Equal("Ninja Master", PlayFabManager.DisplayName);
        Game.Call("SettingsPopupController.LanguagesButton");
        Assert.NotNull(Game.Find<LanguagePopupController>());
        Assert.Contains("Helpshift", Game.Output(() => Game.Do("SettingsPopupController.HelpButton", 0.5f)));
        Game.Do("MainMenuController.GoToGearScreen");
        Assert.Null(Game.Find<SettingsPopupController>());
        Assert.Null(Game.Find<LanguagePopupController>());
        Game.Do("MainMenuController.OpenPopupMasterIntro", 0.5f);
        Assert.Contains("Helpshift", Game.Output(() => Game.Call("MasterPopupIntroController.OnFeedbackClick")));
        Game.Start(folder);
        Assert.Equal("Ninja Master", PlayFabManager.DisplayName);
    }

    [Fact]
    public void NewsProfileRankAndLevelUpPopups()
    {
        Game.StartReturningPlayer(Winnings);
        Assert.Equal(Leveling.GetLevelFromExp(160) + "", Game.Find<ProfileImageController>().levelText.text);   // the header's level from the games' exp
        Game.Do("MainMenuController.OpenPopupNews", 0.5f);
        Assert.Equal(2, Game.All<NewsEntryController>().Length);
        Tap<NewsEntryController>("ShowEntry", n => n.title.text == "The Daily Challenge is here");
        Assert.StartsWith("Make par", Game.Find<NewsPopupController>().content.text);
        Game.Do("MainMenuController.OpenProfilePopup", 0.5f);
        var profile = Game.Find<ProfilePopupController>();
        Assert.Equal(("4", "Level " + Leveling.GetLevelFromExp(160)), (profile.gamesPlayedText.text, profile.levelText.text));
        Game.Do("MainMenuController.OpenPopupRank", 0.5f);
        Assert.Contains("playerName [LeaderboardEntry]: " + PlayFabManager.DisplayName, Program.Screen());
        Assert.Contains("score [LeaderboardEntry]: 40", Program.Screen());
        Game.Do("MainMenuController.OpenLevelUpPopup", 0.5f, "1", "2");
        var levelUp = Game.Find<LevelUpPopupController>();
        Assert.Equal(("1", "2"), (levelUp.prevLevel.text, levelUp.nextLevel.text));
        Assert.NotNull(levelUp.unlockLocation.GetComponentInChildren<TourBeltController>());   // level 2 unlocks the Yellow Belt tour
    }

    [Fact]
    public void GearUnlocksUpgradesComparesAndEquipsClubs()
    {
        var folder = Game.StartReturningPlayer(Winnings);
        Game.Do("MainMenuController.GoToGearScreen");
        Tap<ClubController>("ClubSelected", c => c.clubNameText.text == "Dragon Driver");
        Assert.Contains(Inventory.GetClubsOfType(ClubType.Driver), c => c.CatalogData.ItemId == "DragonDriver");
        Game.Do("GearScreenController.DriverClicked", 0.5f);
        Assert.Equal(2, Game.Find<ClubSelectController>().GetComponentsInChildren<ClubController>().Length);
        Game.Do("MainMenuController.ClosePopups");
        Tap<ClubController>("ClubSelected", c => c.clubNameText.text == "Bamboo Driver");
        Tap<ClubUpgradePopupController>("UpgradeClub");
        Assert.Contains(Game.All<ClubController>(), c => c.clubNameText.text == "Bamboo Driver" && c.levelText.text == "Level 2");
        Game.Do("MainMenuController.ClosePopups");
        Tap<ClubController>("ClubSelected", c => c.clubNameText.text == "Dragon Driver");
        Tap<ClubUpgradePopupController>("EquipClub");
        Assert.Equal("Dragon Driver", Game.Find<ClubCompareController>().selectName.text);
        Tap<ClubCompareController>("ClickAccept");
        Assert.Equal("DragonDriver", Inventory.CurrentDriver.CatalogData.ItemId);
        Game.Do("MainMenuController.OpenPopupClubInfo", 0.5f, "DragonDriver");
        Assert.Equal("75", Game.Find<ClubInfoController>().powerStat.text);
        Game.Start(folder);
        Assert.Equal("DragonDriver", Inventory.CurrentDriver.CatalogData.ItemId);
    }

    [Fact]
    public void AClubAtTheLastLevelIsRefusedAnUpgrade()
    {
        Game.StartReturningPlayer(() =>
        {
            for (int i = 0; i < 9; i++)   // 183 Dragon Driver shards: the unlock, four upgrades and the shards for one more
            {
                Winnings();
                Host.Frame();
            }
        });
        Game.Do("MainMenuController.GoToGearScreen");
        Tap<ClubController>("ClubSelected", c => c.clubNameText.text == "Dragon Driver");
        for (int i = 0; i < 5; i++)   // level 5 is the last that UpgradeData lists
        {
            Tap<ClubController>("ClubSelected", c => c.clubNameText.text == "Dragon Driver");
            Tap<ClubUpgradePopupController>("UpgradeClub");
            Game.Do("MainMenuController.ClosePopups");
        }
        Assert.Contains(Game.All<ClubController>(), c => c.clubNameText.text == "Dragon Driver" && c.levelText.text == "Level 5");
    }

    [Fact]
    public void WeaponsUnlockUpgradeCompareAndEquip()
    {
        var folder = Game.StartReturningPlayer(Winnings);
        Game.Do("MainMenuController.GoToWeaponScreen");
        Tap<WeaponController>("WeaponSelected", w => w.weaponNameText.text == "Shuriken");
        Assert.Contains(Inventory.Weapons, w => w.CatalogData.ItemId == "Shuriken");
        Tap<WeaponController>("WeaponSelected", w => w.weaponNameText.text == "Katana");
        Tap<WeaponUpgradePopup>("UpgradeWeapon");
        Assert.Contains(Game.All<WeaponController>(), w => w.weaponNameText.text == "Katana" && w.levelText.text == "Level 2");
        Game.Do("MainMenuController.ClosePopups");
        Tap<WeaponController>("WeaponSelected", w => w.weaponNameText.text == "Shuriken");
        Tap<WeaponUpgradePopup>("EquipWeapon");
        Assert.Equal("Katana", Game.Find<WeaponCompareController>().currName.text);
        Tap<WeaponCompareController>("ClickAccept");
        Game.Start(folder);
        Assert.Equal("Shuriken", Inventory.CurrentWeapon.CatalogData.ItemId);
    }

    [Fact]
    public void SkinsUnlockAndEquipFromSkinScreenAndGearTab()
    {
        var folder = Game.StartReturningPlayer(Winnings);
        Game.Do("MainMenuController.GoToSkinScreen");
        Tap<SkinController>("SkinSelected", s => s.skinNameText.text == "Oni");
        Tap<SkinController>("SkinSelected", s => s.skinNameText.text == "Oni");
        Assert.Equal("NinjaOni", Inventory.CurrentSkin.CatalogData.ItemId);
        Game.Do("MainMenuController.GoToGearScreen");
        Game.Call("GearTabController.ChangeTab", "Skins");
        Game.Do("GearScreenController.TabAnimationClosed");
        Tap<SkinController>("SkinSelected", s => s.skinNameText.text == "Ninja");
        Game.Start(folder);
        Assert.Equal("NinjaMale", Inventory.CurrentSkin.CatalogData.ItemId);
        Assert.Contains(Inventory.Skins, s => s.CatalogData.ItemId == "NinjaOni");
    }

    [Fact]
    public void StoreBuysClubsWithGoldAndGemsAndComparesEveryType()
    {
        var folder = Game.StartReturningPlayer(Winnings);
        var menu = Game.Find<MainMenuController>();
        int gold = DataStore.LocalPlayerData.Gold, gems = DataStore.LocalPlayerData.Gems;
        Game.Do("MainMenuController.GoToStoreScreen");
        Assert.Equal(3, Game.All<StoreClubController>().Length);   // the clubs with a price, their cards set by the store
        Assert.Contains(Game.All<StoreClubController>(), c => c.clubNameText.text == "Dragon Driver" && c.clubPriceText.text == "1000");
        Tap<StoreClubController>("ClickClub", c => c.golfClub.ItemId == "DragonDriver");
        Tap<StoreCompareController>("BuyWithGold");
        Assert.Null(Game.Find<StoreCompareController>());
        Tap<StoreClubController>("ClickClub", c => c.golfClub.ItemId == "CraneWedge");
        Tap<StoreCompareController>("BuyWithGems");
        Assert.Equal((gold - 1000) + "", menu.goldText.GetComponent<UnityEngine.UI.Text>().text);
        foreach (var club in new[] { "BambooWood", "BambooNinjaIron" })
        {
            DataStore.ClubCatalog.TryGetItemById(club, out GolfClub item);
            menu.OpenStoreCompare(item);
            Host.Run(0.5f);
            Assert.Equal(item.DisplayName, Game.Find<StoreCompareController>().selectName.text);
            Game.Do("MainMenuController.ClosePopups");
        }
        Game.Start(folder);
        Assert.Equal((gold - 1000, gems - 30), (DataStore.LocalPlayerData.Gold, DataStore.LocalPlayerData.Gems));
        Assert.All(new[] { "DragonDriver", "CraneWedge" }, id => Assert.Contains(Inventory.Clubs, c => c.CatalogData.ItemId == id));
    }

    [Fact]
    public void NotEnoughGoldOffersAGoldPackThatTheBackendCreditsOncePaid()
    {
        var folder = Game.StartReturningPlayer();
        Game.Do("MainMenuController.GoToStoreScreen");
        Tap<StoreClubController>("ClickClub", c => c.golfClub.ItemId == "DragonDriver");
        Tap<StoreCompareController>("BuyWithGold");
        Assert.Equal("Please earn 500 more gold to complete purchase.", Game.Find<UnablePurchaseController>().earnText.text);
        Tap<UnablePurchaseController>("BuyGold");
        Assert.Equal("Buy Gold", Game.Find<CurrencyPurchaseController>().title.text);
        Assert.Contains("PaymentDeclined", Game.Output(() => Tap<CurrencyPurchaseController>("PurchaseGold", null, "1000")));
        Assert.Equal(500, DataStore.LocalPlayerData.Gold);
        Assert.DoesNotContain(Inventory.Clubs, c => c.CatalogData.ItemId == "DragonDriver");
        StandardPurchasingModule.TestPurchasesSucceed = true;
        try
        {
            Tap<CurrencyPurchaseController>("PurchaseGold", null, "1000");
        }
        finally
        {
            StandardPurchasingModule.TestPurchasesSucceed = false;
        }
        Assert.Equal(1500, DataStore.LocalPlayerData.Gold);
        Game.Start(folder);
        Assert.Equal(1500, DataStore.LocalPlayerData.Gold);
    }

    [Fact]
    public void ARankTabTappedWhileAnotherLoadsLoadsWhenTappedAgain()
    {
        Game.StartReturningPlayer(() =>
        {
            EndGame(new { resort = 0, hole = 1, score = 40, strokes = 3 });
            EndGame(new { resort = 0, hole = 2, score = 30, strokes = 4 });
        });
        Game.Do("MainMenuController.OpenPopupRank", 0.5f);
        Game.Do("RankPopupController.TabClicked", 0, "Hole2");
        Game.Do("RankPopupController.TabClicked", 0.5f, "Hole1");   // while the second tab loads
        Game.Do("RankPopupController.TabClicked", 0.5f, "Hole1");
        Assert.Contains("score [LeaderboardEntry]: 40", Program.Screen());
    }

    [Fact]
    public void TwoSkinChangesInOneFrameAreSaved()
    {
        var folder = Game.StartReturningPlayer(Winnings);
        Game.Do("MainMenuController.GoToSkinScreen");
        Tap<SkinController>("SkinSelected", s => s.skinNameText.text == "Oni");   // unlocked
        TapNow<SkinController>("SkinSelected", s => s.skinNameText.text == "Kunoichi");   // and at once Oni again
        TapNow<SkinController>("SkinSelected", s => s.skinNameText.text == "Oni");
        Host.Frame();
        Game.Start(folder);
        Assert.Equal("NinjaOni", Inventory.CurrentSkin.CatalogData.ItemId);
    }

    [Fact]
    public void DailyChallengeRanksCountNoSkippedZeroScores()
    {
        Game.StartReturningPlayer(() =>
        {
            EndGame(new { resort = 0, hole = 1, score = 40, strokes = 3, dailyChallenge = true, dailyChallengeServerId = 1 });
            foreach (var (device, score) in new[] { ("zero-1", 0), ("zero-2", 0), ("below", -3) })   // other players
            {
                PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest { AndroidDeviceId = device, CreateAccount = true }, r => { }, e => Assert.Fail(e.ErrorMessage));
                EndGame(new { resort = 0, hole = 1, score, strokes = 9, dailyChallenge = true, dailyChallengeServerId = 1 });
            }
        });
        Game.Do("HomeScreenController.PlayNinjaGolfButton");   // the course select's daily challenge card
        var ranks = Program.Screen().Split('\n').Where(l => l.Contains("/rank [LeaderboardEntry]")).Select(l => l.Substring(l.LastIndexOf(' ') + 1));
        Assert.Equal(new[] { "1", "2" }, ranks);   // the zero scores are not shown, and take no rank
    }
}
