// A golf hole from the Launcher's scene table: the hole's start, aiming and swinging, the ball's flight, clubs,
// cameras, spin, emotes, the debug menu and the putt; then the rules the shot rests on.
using System.Linq;
using System.Threading;
using NGCore.Data;
using UnityEngine;
using Xunit;

public class GolfTests
{
    static GolfController Play(int hole = 1)
    {
        Game.StartReturningPlayer();
        return Game.Hole(hole).GolfController;
    }

    // Press on the shot start, pull down that many pixels over the frames given, release.
    static void Swing(float pull, int frames = 2)
    {
        Program.Run("mouse down 640 500");
        for (int i = 1; i <= frames; i++)
            Program.Run("mouse move 640 " + (500 - pull * i / frames));
        Program.Run("mouse up 640 " + (500 - pull));
    }

    static BallBehaviour Ball(GolfController golf) => golf.ballRef.GetComponent<BallBehaviour>();

    // The ball put down on a patch of the course (as if it had rolled there), then back to golf (the debug key G).
    static void PlaceBall(GolfController golf, GolfTerrain.TerrainType type, Vector3 at)
    {
        var ball = Ball(golf);
        ball.currentTerrain = Game.All<GolfTerrain>().First(t => t.terrainType == type);
        ball.SetLocation(at + Vector3.up * 0.6f);
        Game.Key(KeyCode.G);
    }

    static void UntilLanded(GolfController golf)
    {
        Host.Run(0.1f);
        for (int i = 0; i < 300 && (Ball(golf).InFlight() || Ball(golf).InPut()); i++)
            Host.Frame();
    }

    [Fact]
    public void FlyByEndsWithTheCountdownThenTheHud()
    {
        var golf = Play(3);
        Assert.True(golf.FlybyAnimation);
        Assert.False(golf.golfHUD.activeSelf);
        Game.Call("GolfCameraBehaviour.EndAnimatedFlyby");
        Host.Frame();
        Assert.Contains("Ready", Program.Screen());
        Host.Run(2.5f);
        Assert.False(golf.FlybyAnimation);
        Assert.True(golf.golfHUD.activeSelf);
        var screen = Program.Screen();
        Assert.Contains("FORE!", screen);
        Assert.Contains("parText [CourseInformationController]: Par: 4", screen);
        Assert.Contains("distanceText [CourseInformationController]: 495 Yards", screen);
        Assert.Contains("WindMeterSpeed/Speed [GolfHUD]: 5.0", screen);
        Assert.True(golf.IsTimerStarted);
    }

    [Fact]
    public void DragRotatesTheAim()
    {
        var golf = Play();
        var aim = golf.ninjaRef.transform.parent;
        float yaw = aim.eulerAngles.y;
        Program.Run("mouse down 200 300");
        Program.Run("mouse move 300 300");
        Program.Run("mouse up 300 300");
        Assert.Equal(yaw + 10, aim.eulerAngles.y, 2);
    }

    [Fact]
    public void PullBackHitsWithThatPowerAndTheBallFliesBouncesRollsAndStops()
    {
        var golf = Play();
        var ball = Ball(golf);
        var tee = ball.transform.position;
        Swing(120);
        Host.Run(0.5f);
        Assert.True(ball.InFlight() && ball.transform.position.y > 20);
        UntilLanded(golf);
        float half = ball.transform.position.z - tee.z;
        Assert.Equal(1, GamePlayerManager.LocalPlayer.GameStats.Strokes);
        Assert.Contains("[ShotResultsController]: Slice", Program.Screen());
        Assert.Contains("TerrainDisplayPro(Clone) []: FAIRWAY", Program.Screen());
        Assert.Contains("YardageDisplayPro(Clone) []: 7", Program.Screen());
        Host.Run(2.5f);

        PlaceBall(golf, GolfTerrain.TerrainType.TEE, tee - Vector3.up * 0.5f);
        Swing(400);
        UntilLanded(golf);
        float full = ball.transform.position.z - tee.z;
        Assert.True(full > 2 * half && half > 200);
        Assert.Equal(2, GamePlayerManager.LocalPlayer.GameStats.Strokes);
        Assert.Contains("StrokesNumber [GameStatusBarController]: 2", Program.Screen());
    }

    [Fact]
    public void ClubsArePickedPerTerrainAndDistanceAndTheButtonsChangeThem()
    {
        var golf = Play();
        ClubType Club() => golf.CurrentClub.CatalogData.ClubType;
        var tee = new[] { ClubType.Wood, ClubType.Iron, ClubType.Wedge, ClubType.Driver }.Select(c =>
        {
            Game.Call("ClubChangeController.NextClub");
            return Club();
        });
        Assert.Equal(new[] { ClubType.Wood, ClubType.Iron, ClubType.Wedge, ClubType.Driver }, tee.ToArray());
        Game.Call("GolfController.SetClubWedge");
        Host.Frame();
        Assert.Equal(ClubType.Wedge, Club());
        Assert.True(Vector3.Distance(golf.CalculateMaxPowerPosition(golf.CurrentClub.CatalogData), golf.guidePos.transform.position) < 0.01f);
        Assert.Contains("ClubCard/Name [ClubCardController]: Wedge", Program.Screen());

        PlaceBall(golf, GolfTerrain.TerrainType.FAIRWAY, new Vector3(0, 0.1f, 700));
        Assert.Equal(ClubType.Wood, Club());
        Game.Call("ClubChangeController.NextClub");
        Assert.Equal(ClubType.Iron, Club());

        PlaceBall(golf, GolfTerrain.TerrainType.ROCK, new Vector3(-105, 0.1f, 540));
        Assert.Contains(Club(), new[] { ClubType.Wood, ClubType.Iron, ClubType.Wedge });
        PlaceBall(golf, GolfTerrain.TerrainType.SAND, new Vector3(100, 0.1f, 1390));
        Assert.Equal(ClubType.NinjaIron, Club());
        PlaceBall(golf, GolfTerrain.TerrainType.GREEN, new Vector3(0, 0.1f, 1380));
        Assert.Equal(ClubType.Putter, Club());
        Assert.Equal(GolfController.GolfState.PREPPING_PUT, golf.state);
    }

    [Fact]
    public void EachClubsFullShotLandsAtItsFullPowerPositionAndTheAutoPickGoesByIt()
    {
        Game.StartReturningPlayer();
        var golf = Game.Hole(1, 1, 0).GolfController;   // no wind: the guide's flight leaves it out
        var ball = Ball(golf);
        var tee = ball.transform.position - Vector3.up * 0.5f;
        float Rise()
        {
            float y = ball.transform.position.y;
            Host.Frame();
            return ball.transform.position.y - y;
        }
        foreach (var club in new[] { ClubType.Driver, ClubType.Wood, ClubType.Iron, ClubType.Wedge, ClubType.NinjaIron })
        {
            PlaceBall(golf, GolfTerrain.TerrainType.TEE, tee);
            Game.Call("GolfController.SetClub" + club);
            var full = golf.CalculateMaxPowerPosition(golf.CurrentClub.CatalogData);
            Game.Key(KeyCode.H);   // the full-power straight drive; it lands where the ball stops falling
            for (int i = 0; i < 300 && Rise() >= 0; i++) { }
            for (int i = 0; i < 300 && Rise() < 0; i++) { }
            var landing = ball.transform.position;
            // The guide's flight ends a step above the ground, a little short of the bounce
            Assert.InRange(Vector3.Distance(full, tee) / Vector3.Distance(landing, tee), 0.85f, 1f);
            UntilLanded(golf);
            Host.Run(2.5f);
            if (club == ClubType.Iron)
            {
                // From as far out on the fairway as the Iron flies, the auto pick takes the Iron
                PlaceBall(golf, GolfTerrain.TerrainType.FAIRWAY, golf.holeLocation - (landing - tee));
                Assert.Equal(ClubType.Iron, golf.CurrentClub.CatalogData.ClubType);
            }
        }
    }

    [Fact]
    public void AerialViewTogglesWithTheCameraFlyingBetweenItsSockets()
    {
        var golf = Play();
        var cam = Camera.main.GetComponent<GolfCameraBehaviour>();
        Game.Key(KeyCode.Space);
        Host.Run(1);
        Assert.True(cam.aerialView);
        Assert.Equal(cam.aerialCameraPos.transform.position, cam.transform.position);
        Assert.True(golf.ClubSelect.activeSelf);
        Assert.Contains("AerialViewButton/Label [GolfHUD]: Take Shot", Program.Screen());
        Game.Call("Slider.set_value", "0.2");
        Host.Frame();
        Assert.Equal(0.3f * 0.2f, golf.target3d.transform.localScale.x, 3);
        Swing(400);
        Assert.Equal(0, GamePlayerManager.LocalPlayer.GameStats.Strokes);
        Game.Key(KeyCode.Space);
        Host.Run(1);
        Assert.False(cam.aerialView);
        Assert.Equal(golf.mainCameraLocked.transform.position, cam.transform.position);
        Assert.Contains("AerialViewButton/Label [GolfHUD]: Aerial View", Program.Screen());
    }

    [Fact]
    public void DebugMenuShowsTheBallAndItsTerrainAndItsPickerSetsTheClubsInPlay()
    {
        var golf = Play();
        Assert.DoesNotContain("BallPos", Program.Screen());
        Game.Call("DebugGolfMenu.ClickDebug");
        Host.Frame();
        Assert.Contains("DebugContents/BallPos [DebugGolfMenu]: " + golf.GetBallPosition(), Program.Screen());
        Assert.Contains("DebugContents/Terrain [DebugGolfMenu]: TEE", Program.Screen());
        Game.Call("DebugGolfMenu.OpenClubSelect");
        Host.Frame();
        Game.All<ClubDebugButtonController>().First(b => b.GetComponentInChildren<UnityEngine.UI.Text>().text == "Dragon Driver").ButtonClicked();
        Game.Call("DebugClubSelect.AcceptButton");
        Assert.Equal("Dragon Driver", golf.CurrentClub.CatalogData.DisplayName);
        Game.Call("ClubChangeController.NextClub");
        Assert.Equal("Offline Wood", golf.CurrentClub.CatalogData.DisplayName);
    }

    [Fact]
    public void SpinPopupOpensAndConfirmsTheSpinForTheShot()
    {
        var golf = Play();
        var popup = Game.Find<SpinControlController>();
        Game.Call("SpinControlController.ToggleSpinControlPopup");
        Assert.True(popup.GetComponent<Animator>().GetBool("Open") && golf.SpinControlOpen);
        Program.Run("mouse down 1080 360");
        Program.Run("mouse move 1080 460");
        Program.Run("mouse up 1080 460");
        Game.Call("SpinControlController.ConfirmSpin");
        Assert.True(golf.ballSpin > 0.5f);
        Assert.Equal(popup.Spin, golf.ballSpin);
        Assert.False(popup.GetComponent<Animator>().GetBool("Open") || golf.SpinControlOpen);
    }

    [Fact]
    public void EmoteShowsAChatBubbleThatGoesAway()
    {
        var golf = Play();
        Game.Call("GolfChatController.ChatButtonClick");
        Assert.True(Game.Find<GolfChatController>().transform.Find("ChatButtons").GetComponent<Animator>().GetBool("ShowChat"));
        Game.Call("GolfChatController.SendEmoteHappy");
        var bubble = Game.Find<ChatBubbleController>();
        Assert.Equal(Resources.Load<Sprite>("UI/ChatEmojis/Happy"), bubble.emote.sprite);
        Assert.False(Game.Find<GolfChatController>().transform.Find("ChatButtons").GetComponent<Animator>().GetBool("ShowChat"));
        Host.Run(4);
        Assert.Null(Game.Find<ChatBubbleController>());
    }

    [Fact]
    public void PuttOnTheGreenRollsIntoTheHole()
    {
        var golf = Play();
        PlaceBall(golf, GolfTerrain.TerrainType.GREEN, new Vector3(0, 0.1f, 1400));
        Swing(400);
        Host.Run(1.5f);
        Assert.True(Ball(golf).transform.position.y < 0);
        Assert.Equal(1, GamePlayerManager.LocalPlayer.GameStats.Strokes);
        Host.Run(1);
        Assert.True(GamePlayerManager.LocalPlayer.IsGameOver);
    }

    [Fact]
    public void BallInTheWaterComesBackForTheShotAgain()
    {
        var golf = Play(2);
        var tee = Ball(golf).transform.position;
        Swing(180);
        UntilLanded(golf);
        Assert.False(golf.ballRef.activeSelf);
        Host.Run(2.5f);
        Assert.True(golf.ballRef.activeSelf);
        Assert.Equal(tee, Ball(golf).transform.position);
        Assert.Equal(GolfController.GolfState.PREPPING_SHOT, golf.state);
        Assert.Equal(1, GamePlayerManager.LocalPlayer.GameStats.Strokes);
    }

    // The aerial rig sent back to a target above its pivot while the main camera looks up at it (as it follows a rising ball)
    [Fact]
    public void AerialRigResetToATargetAboveItWhileTheCameraLooksUpEnds()
    {
        var golf = Play();
        var rig = Game.Find<AerialCameraPositionController>();
        rig.target = golf.ballRef;
        Swing(400);
        Host.Run(1.1f);   // the camera waits at the predicted bounce, looking up at the ball coming in
        var ball = golf.ballRef.transform.position;
        Assert.True(Camera.main.transform.forward.y > 0 && ball.y > rig.transform.position.y);
        var reset = new Thread(() => Game.Call("AerialCameraPositionController.ResetToTarget")) { IsBackground = true };
        reset.Start();
        Assert.True(reset.Join(5000));
        Host.Run(1);
        Assert.True(Vector3.Distance(ball, rig.transform.position) < 5);
    }

    // A thin object on a layer the ball flies through, lying on the fairway where the drive comes down
    [Fact]
    public void TheBallBouncesOnTheGroundUnderAnObjectItFliesThrough()
    {
        Game.StartReturningPlayer();
        var golf = Game.Hole(1, 1, 0).GolfController;
        var mat = new GameObject("Mat", typeof(BoxCollider)) { layer = 9 };
        mat.transform.position = new Vector3(0, 0.2f, 700);
        mat.GetComponent<BoxCollider>().size = new Vector3(120, 0.2f, 1300);
        Game.Key(KeyCode.H);
        UntilLanded(golf);
        Assert.Equal(GolfTerrain.TerrainType.FAIRWAY, Ball(golf).currentTerrain.terrainType);   // not through it, out of bounds
    }

    // A soft wedge on hole 2's raft as it slides over the water: the ball lands and rolls on the raft and rides it
    [Fact]
    public void TheBallRollsOnTheMovingRaftAndStaysOnIt()
    {
        var golf = Play(2);
        var raft = GameObject.Find("Raft").transform;
        PlaceBall(golf, GolfTerrain.TerrainType.FAIRWAY, raft.position + Vector3.up * 5.1f);
        Game.Call("GolfController.SetClubWedge");
        Swing(30);
        UntilLanded(golf);
        Assert.True(golf.ballRef.activeSelf);   // not carried off into the water
        Assert.InRange(Ball(golf).transform.position.z - raft.position.z, -20, 20);
    }
}
