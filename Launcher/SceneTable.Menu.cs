// The scene table's main menu: the menu scene and the screens and popups it instantiates.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void MainMenu()
    {
        Root("Main Camera", typeof(Camera), typeof(Animator)).tag = "MainCamera";
        Root("Fader", typeof(Fader));
        var menu = Root("MainMenuController", typeof(MainMenuController)).GetComponent<MainMenuController>();
        var ninja = Root("Ninja", typeof(NinjaSkinLoader));
        Child(ninja, "Model", typeof(Animator), typeof(NinjaModelController));
        Set(menu, "ninja", ninja);
        var canvas = Root("Canvas");
        Set(menu, "menuCanvas", canvas);
        var bars = Child(canvas, "TopBottomBars");
        Set(menu, "topBottomBars", bars);
        var top = Child(bars, "TopBar", typeof(Animator));
        var bottom = Child(bars, "BottomBar", typeof(Animator));
        Set(menu, "bottomBar", bottom);
        var offerWall = Child(bottom, "OfferWallButton", typeof(Text));
        offerWall.GetComponent<Text>().text = "Free gems";
        Set(menu, "offerWallButton", offerWall);
        // The header shows the profile (avatar, name, level, exp) on the home screen, a title elsewhere.
        var header = Child(top, "Header", typeof(ProfileImageController)).GetComponent<ProfileImageController>();
        Set(menu, "profileImage", header);
        header.profile = Child(header.gameObject, "Profile");
        header.nameText = Child(header.profile, "Name", typeof(Text)).GetComponent<Text>();
        header.levelText = Child(header.profile, "Level", typeof(Text)).GetComponent<Text>();
        header.screenTitle = Child(header.gameObject, "ScreenTitle");
        header.screenTitleText = Child(header.screenTitle, "Title", typeof(Text)).GetComponent<Text>();
        foreach (var target in new[] { StoreButton.StoreButtonTarget.Gold, StoreButton.StoreButtonTarget.Gems })
        {
            var counter = Child(top, target.ToString(), typeof(Text), typeof(StoreButton));
            Set(counter.GetComponent<StoreButton>(), "target", target);
            Set(menu, target == StoreButton.StoreButtonTarget.Gold ? "goldText" : "gemText", counter);
        }
    }

    static void MenuPrefabs()
    {
        MenuScreen("gearScreen", go =>
        {
            var gear = go.AddComponent<GearScreenController>();
            Child(go, "GearTabs", typeof(GearTabController));
            foreach (var card in new[] { "driver", "wood", "iron", "ninjaIron", "wedge", "putter" })
                Set(gear, card, Child(go, card, typeof(ClubCardController)));
        });
        MenuScreen("weaponScreen", go => go.AddComponent<WeaponScreenController>());
        MenuScreen("skinScreen", go => go.AddComponent<SkinScreenController>());
        MenuScreen("giftScreen", go => go.AddComponent<GiftScreenController>());
        // The store's tabs hold the currency packs; its club cards sit under Clubs.
        MenuScreen("storeScreen", go =>
        {
            var store = go.AddComponent<StoreScreenController>();
            store.goldPage = Child(go, "GoldPage");
            store.gemsPage = Child(go, "GemsPage");
            Set(store, "goldItemContent", Child(store.goldPage, "Items").transform);
            Set(store, "gemItemContent", Child(store.gemsPage, "Items").transform);
            Set(store, "clubItemContent", Child(go, "Clubs").transform);
        });
        MenuItem(typeof(StoreScreenController), "iapUiItemPrefab", typeof(IapItemUi));
        MenuItem(typeof(StoreScreenController), "storeClubPrefab", typeof(StoreClubController));
        MenuItem(typeof(GearTabController), "clubPrefab", typeof(ClubController));
        MenuItem(typeof(GearTabController), "skinPrefab", typeof(SkinController));
        MenuItem(typeof(GearTabController), "weaponPrefab", typeof(WeaponController));
        MenuItem(typeof(WeaponScreenController), "weaponPrefab", typeof(WeaponController));
        MenuItem(typeof(SkinScreenController), "skinPrefab", typeof(SkinController));
        MenuItem(typeof(ClubSelectController), "clubPrefab", typeof(ClubController));
        MenuItem(typeof(NewsPopupController), "newsContentPrefab", typeof(NewsEntryController));
        MenuItem(typeof(RankPopupController), "playerRankingPrefab", typeof(LeaderboardEntry));
        MenuItem(typeof(LevelUpPopupController), "tourPrefab", typeof(TourBeltController));
        MenuItem(typeof(Resources), "UI/Prefabs/SpecialProperty", typeof(SpecialPropertyController));
        foreach (var skin in new[] { "NinjaMale", "NinjaFemale", "NinjaOni", "NinjaGreen" })
            Host.AddPrefab(typeof(Resources), "NinjaSkins/" + skin + "/Model", go =>
            {
                Child(go, "ClubSocket");
                Child(go, "WeaponSocket");
            });

        MenuPopup("settingsPopup", typeof(SettingsPopupController));
        MenuPopup("optionsPopup", typeof(OptionsController));
        MenuPopup("languagesPopup", typeof(LanguagePopupController));
        MenuPopup("newsPopup", typeof(NewsPopupController));
        MenuPopup("profilePopup", typeof(ProfilePopupController));
        MenuPopup("masterIntroPopup", typeof(MasterPopupIntroController));
        MenuPopup("clubSelectPopup", typeof(ClubSelectController));
        MenuPopup("clubComparePopup", typeof(ClubCompareController));
        MenuPopup("clubInfoPopup", typeof(ClubInfoController));
        MenuPopup("clubUpgradePopup", typeof(ClubUpgradePopupController));
        MenuPopup("weaponInfoPopup", typeof(WeaponInfoController));
        MenuPopup("weaponComparePopup", typeof(WeaponCompareController));
        MenuPopup("weaponUpgradePopup", typeof(WeaponUpgradePopup));
        MenuPopup("storeComparePopup", typeof(StoreCompareController));
        MenuPopup("unablePurchasePopup", typeof(UnablePurchaseController));
        MenuPopup("currencyPurchasePopup", typeof(CurrencyPurchaseController));
        MenuPopup("debugCoursePopup");
        // The rank popup has a tab for each hole's board; the level-up popup's unlocks sit in an area of their own.
        MenuPopup("rankPopup", typeof(RankPopupController), go => Set(go.GetComponent<RankPopupController>(), "courseTabButtons",
            Enumerable.Range(1, 3).Select(hole =>
            {
                var tab = Child(go, "Hole" + hole, typeof(Button), typeof(LeaderboardCourseTab));
                Set(tab.GetComponent<LeaderboardCourseTab>(), "leaderboardKey", "0_" + hole + "_score");
                return tab.GetComponent<Button>();
            }).ToArray()));
        MenuPopup("levelUpPopup", typeof(LevelUpPopupController), go =>
            go.GetComponent<LevelUpPopupController>().unlockLocation = Child(Child(go, "Unlocks"), "Location").transform);
    }

    static void MenuScreen(string field, Action<GameObject> build)
    {
        Host.AddPrefab(typeof(MainMenuController), field, build);
    }

    static void MenuItem(Type owner, string field, Type component)
    {
        Host.AddPrefab(owner, field, go => go.AddComponent(component));
    }

    // A popup closes itself: its PopupController plays the way out, then asks the menu to destroy it.
    static void MenuPopup(string field, Type controller = null, Action<GameObject> build = null)
    {
        Host.AddPrefab(typeof(MainMenuController), field, go =>
        {
            if (controller != null)
                go.AddComponent(controller);
            var popup = go.AddComponent<PopupController>();
            popup.isPopup = true;
            popup.transitionTime = 0.25f;
            build?.Invoke(go);
        });
    }
}
