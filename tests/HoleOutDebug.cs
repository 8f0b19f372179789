using System;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;
public class HoleOutDebug
{
    [Fact]
    public void Debug1()
    {
        Game.StartReturningPlayer();
        Environment.SetEnvironmentVariable("NINJAGOLF_THROW", "0");
        var main = Game.Find<MainController>();
        main.SetCourseInfo(1, 1, "Bamboo Bend", 4, 0, 0);
        MainMenuController.HoleScenePath = "Scenes/GolfHoles/TestHole1";
        main.StartGame();
        Host.Run(8);
        var player = GamePlayerManager.LocalPlayer;
        Console.WriteLine("=== flyby " + player.GolfController.FlybyAnimation + " ball " + player.Ball.transform.position + " hole " + Game.Find<HoleController>().HoleLocation);
        player.Ball.SetLocation(Game.Find<HoleController>().HoleLocation);
        Host.Run(2.1f);
        Console.WriteLine("=== over " + player.IsGameOver + " canvas " + (Game.Find<RewardCanvasController>() != null));
        var d = player.GetComponentInChildren<PlayableDirector>();
        Console.WriteLine("=== director " + (d != null) + " " + d?.state);
        Host.Run(5);
        Console.WriteLine(Program.Screen());
    }
}
