// A golf hole from the Launcher's scene table: the hole's start, aiming and swinging, the ball's flight, clubs,
// cameras, spin, emotes and the putt; then the rules the shot rests on.
using System.Linq;
using NGCore.Data;
using UnityEngine;
using Xunit;

public class GolfTests
{
    static GolfController Play(int hole = 1)
    {
        Game.StartReturningPlayer();
        var main = Game.Find<MainController>();
        main.SetCourseInfo(1, hole, "Bamboo Bend", 4, 5, 90);
        MainMenuController.HoleScenePath = "Scenes/GolfHoles/TestHole" + hole;
        main.StartGame();
        Host.Run(1);
        return GamePlayerManager.LocalPlayer.GolfController;
    }

    // Press on the shot start, pull down that many pixels over the frames given, release.
    static void Swing(float pull, int frames = 2)
    {
        Program.Run("mouse down 640 500");
        for (int i = 1; i <= frames; i++)
            Program.Run("mouse move 640 " + (500 - pull * i / frames));
        Program.Run("mouse up 640 " + (500 - pull));
    }

    static void Key(KeyCode key)
    {
        Program.Run("key down " + key);
        Program.Run("key up " + key);
    }

    static BallBehaviour Ball(GolfController golf) => golf.ballRef.GetComponent<BallBehaviour>();

    // The ball put down on a patch of the course (as if it had rolled there), then back to golf (the debug key G).
    static void PlaceBall(GolfController golf, GolfTerrain.TerrainType type, Vector3 at)
    {
        var ball = Ball(golf);
        ball.currentTerrain = Object.FindObjectsOfType<GolfTerrain>().First(t => t.terrainType == type);
        ball.SetLocation(at + Vector3.up * 0.6f);
        Key(KeyCode.G);
    }

    static void UntilLanded(GolfController golf)
    {
        for (int i = 0; i < 300 && (Ball(golf).InFlight() || Ball(golf).InPut()); i++)
            Host.Frame();
    }

    [Fact]
    public void HoleStartsOnTheTeeWithParDistanceWindAndTheClock()
    {
        var golf = Play();
        Host.Run(1.5f);
        var screen = Program.Screen();
        Assert.Contains("parText [CourseInformationController]: Par: 4", screen);
        Assert.Contains("distanceText [CourseInformationController]: 355 Yards", screen);
        Assert.Contains("WindMeterSpeed/Speed [GolfHUD]: 5.0", screen);
        Assert.Contains("Timer []: 0:02", screen);
        Assert.Equal(GolfTerrain.TerrainType.TEE, golf.GetCurrentTerrain());
        Assert.Equal(ClubType.Driver, golf.CurrentClub.CatalogData.ClubType);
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
        Assert.Contains("FORE!", Program.Screen());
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
        Assert.Contains("yards", Program.Screen());
        Host.Run(2.5f);

        PlaceBall(golf, GolfTerrain.TerrainType.TEE, tee - Vector3.up * 0.5f);
        Swing(400);
        UntilLanded(golf);
        float full = ball.transform.position.z - tee.z;
        System.Console.WriteLine(half + " " + full);
        Assert.True(full > 2 * half && half > 200);
        Assert.Equal(2, GamePlayerManager.LocalPlayer.GameStats.Strokes);
        Assert.Contains("StrokesNumber [GameStatusBarController]: 2", Program.Screen());
    }
}
