// The scene table's chests, tours and the daily challenge: the chest screen and the home screen's
// chest slots, chest buttons and course carousel.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The chest's Animator carries ChestController, whose animation events (Opened, Landed, Open) the Launcher's `call` sends.
    static void ChestScreen()
    {
        var screen = Root("ChestScreenController", typeof(ChestScreenController)).GetComponent<ChestScreenController>();
        screen.chest = Child(screen.gameObject, "Chest", typeof(Animator), typeof(ChestController)).GetComponent<Animator>();
        screen.worldSpaceCanvas = Child(screen.gameObject, "Canvas").transform;
        screen.collectButton = Inactive(Child(screen.worldSpaceCanvas.gameObject, "CollectButton", typeof(Button)));
        Label(screen.collectButton, "Text").text = "Collect";
    }

    static void ChestPrefabs()
    {
        MenuScreen("homeScreen", go =>
        {
            var home = go.AddComponent<HomeScreenController>();
            go.AddComponent<PopupController>().transitionTime = 0.25f;
            home.chestsObjs = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                var slot = Child(go, "ChestSlot" + i, typeof(Button), typeof(ChestSlotController));
                var c = slot.GetComponent<ChestSlotController>();
                c.empty = Child(slot, "Empty");
                c.locked = Inactive(Child(slot, "Locked"));
                c.unlocking = Inactive(Child(slot, "Unlocking"));
                c.unlocked = Inactive(Child(slot, "Unlocked"));
                c.lockedChestTypeText = Label(c.locked, "Type");
                c.lockedTimeToUnlockText = Label(c.locked, "TimeToUnlock");
                c.unlockingTimeText = Label(c.unlocking, "TimeLeft");
                c.unlockingGemsText = Label(c.unlocking, "Gems");
                c.unlockedChestTypeText = Label(c.unlocked, "Type");
                home.chestsObjs[i] = slot;
            }
            ProgressChest(go, typeof(StarChestButtonController), "starButton");
            ProgressChest(go, typeof(EnemyChestButtonController), "enemyButton");
        });
        // The course select: a belt for each resort, and the daily challenge's card.
        MenuScreen("courseCarousel", go =>
        {
            go.AddComponent<PopupController>().transitionTime = 0.25f;
            Child(go, "Belt", typeof(Button), typeof(TourBeltController));
            Child(go, "DailyChallenge", typeof(DailyChallengeCarrouselItem), typeof(DailyChallengeInfoDisplay));
        });
        MenuItem(typeof(DailyChallengeInfoDisplay), "leaderboardEntry", typeof(LeaderboardEntry));
        MenuPopup("finishUnlockPopup", typeof(FinishUnlockPopupController));
        MenuPopup("loadingPopup", null, go => Label(go, "Text").text = "Loading...");
        Host.AddPrefab(typeof(ChestScreenController), "cardPrefab", go =>
        {
            go.AddComponent<Animator>();
            go.AddComponent<ChestCardController>();
        });
    }

    // A star or enemy chest button: progress slider, countdown and a gem button that resets it.
    static void ProgressChest(GameObject screen, Type controller, string button)
    {
        var go = Child(screen, controller.Name.Replace("ButtonController", ""), typeof(Button), controller);
        var c = go.GetComponent(controller);
        Set(c, button, go.GetComponent<Button>());
        var slider = Child(go, "Slider", typeof(Slider));
        Set(c, "chestSlider", slider.GetComponent<Slider>());
        Set(c, "sliderText", Child(slider, "Progress", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        Set(c, "timeRemainingText", Child(go, "TimeRemaining", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        Set(c, "gemResetButton", Child(go, "GemReset", typeof(Button), typeof(GemResetButton)).GetComponent<GemResetButton>());
    }

    static Text Label(GameObject parent, string name)
    {
        return Child(parent, name, typeof(Text)).GetComponent<Text>();
    }
}
