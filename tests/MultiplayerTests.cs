using System.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

// Multiplayer through the in-process game server: the command line, matchmaking to a full lobby, cancel, the bots' hole,
// and another client's player, remote here.
public class MultiplayerTests
{
    static MatchmakingController Lobby(float seconds = 1.5f)
    {
        Game.StartReturningPlayer();
        CommandLineArgs.IsMultiplayer = true;
        Game.Call("MainController.TransitionToMatchmaking", "0");
        Host.Run(seconds);
        return Game.Find<MatchmakingController>();
    }

    static string Name(MatchmakingController lobby, int seat) => lobby.nameLocations[seat].GetComponent<Text>().text;

    // Another client joins the lobby's server; its player, remote here, with its client's own data.
    static NetworkPlayer Rival()
    {
        var other = new NetworkClient();
        var own = Game.Find<ClientConnection>();   // the address PlayFab's matchmaking gave the game's client
        other.Connect(own.ServerIpAddress, own.ServerPort);
        Host.Frame();
        ClientScene.Ready(other.connection);
        ClientScene.AddPlayer(0);
        Host.Frame();
        var rival = Game.All<NetworkPlayer>().Single(p => !p.isLocalPlayer);
        (rival.DisplayName, rival.PlayFabId, rival.CurrentSkinName) = ("Rival", "rival", "NinjaOni");
        Host.Run(3);
        return rival;
    }

    [Fact]
    public void CommandLineTurnsOnMultiplayerAndCanNameTheServer()
    {
        CommandLineArgs.Read(new[] { "NinjaGolf", "-multiplayer", "-ip", "10.0.0.5", "-port", "7000" });
        Assert.Equal((true, "10.0.0.5", 7000, false), (CommandLineArgs.IsMultiplayer, CommandLineArgs.IpAddress, CommandLineArgs.Port, CommandLineArgs.UsePlayFabGameServer));
        CommandLineArgs.Read(new[] { "NinjaGolf", "-multiplayer" });
        Assert.Equal((true, null, 0, true), (CommandLineArgs.IsMultiplayer, CommandLineArgs.IpAddress, CommandLineArgs.Port, CommandLineArgs.UsePlayFabGameServer));
    }

    [Fact]
    public void MatchmakingSeatsThePlayerThenBotsFillTheLobbyAndTheGameStarts()
    {
        var lobby = Lobby();
        Assert.Equal(0, NetworkPlayer.LocalNetworkPlayer.PlayerNumber);
        Assert.Equal(PlayFabManager.DisplayName, Name(lobby, 0));
        Assert.Equal("NinjaFemale", Name(lobby, 1));
        Assert.Equal("", Name(lobby, 3));
        Assert.False(lobby.chest.activeSelf);
        Host.Run(2.5f);
        Assert.Equal(new[] { 1, 2, 3 }, NetworkPlayer.Bots.Select(b => b.PlayerNumber));
        Assert.Equal("NinjaOni", Name(lobby, 3));
        Assert.True(lobby.chest.activeSelf);
        Assert.Equal(NetworkPlayer.PlayerGameState.Golfing, NetworkPlayer.LocalNetworkPlayer.PlayerState);
    }

    [Fact]
    public void CancellingTheSearchLeavesTheServerAndReturnsToTheMenu()
    {
        Lobby();
        Game.Call("MatchmakingController.CancelSearch");
        Host.Run(3);
        Assert.Null(NetworkPlayer.LocalNetworkPlayer);
        Assert.Null(Game.Find<ClientConnection>());
        Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
        Assert.False(Game.SceneLoaded(MainController.MatchmakingSceneName));
    }

    // A bot shoots, runs to its ball (knocked back on the way) and shoots from there; the bots hole out, then the player
    // does, the reward timeline shows the four players' rows, and the way back from the reward screen leaves the match.
    [Fact]
    public void BotsPlayTheHoleAndTheWayBackFromTheRewardScreenLeavesTheMatch()
    {
        Lobby(4);
        Game.Hole(1, 7, 0);
        var bot = GamePlayerManager.GetGamePlayer(1);
        Assert.Equal((true, 1), (bot.IsBot, bot.GameStats.Strokes));
        Host.Run(2);
        var ball = bot.Ball.transform.position;
        Assert.True(ball.z > 800);
        Assert.Equal(NinjaGameMode.Running, bot.GameMode);
        var runner = bot.RunningBehavior;
        runner.TakeDamage(1, runner.transform.position - Vector3.right);   // hit from its left, as a gopher's throw does
        Host.Run(0.5f);
        Assert.InRange(runner.transform.position.x, 20, 60);   // slid back, as the player does
        Host.Run(16);
        Assert.Equal(NinjaGameMode.Golf, bot.GameMode);
        Assert.True(Vector3.Distance(bot.RunningBehavior.transform.position, ball) < 1);
        Host.Run(25);
        Assert.All(GamePlayerManager.LocalPlayer.GetComponentInParent<GamePlayerManager>().GamePlayers.Where(p => p.IsBot), p => Assert.True(p.IsGameOver));
        Game.Sink(2);
        Host.Run(3.9f);   // the reward timeline reaches the players' rows
        Assert.Contains("VictoryOverlay/Player2/Name [VictoryOverlayController]: NinjaFemale", Program.Screen());
        Host.Run(4.1f);
        Game.Call("EndGameController.ExitRewardScreen");
        Host.Run(1);
        Assert.Null(Game.Find<ClientConnection>());   // the match is left: a second tour fills its lobby
        Game.Call("MainController.TransitionToMatchmaking", "0");
        Host.Run(4);
        Assert.Equal("NinjaOni", Name(Game.Find<MatchmakingController>(), 3));
    }

    // Another client joins the same server: here its player is remote, and what it sends reaches its ninja.
    [Fact]
    public void AnotherClientsPlayerIsRemoteHereAndItsCommandsReachItsNinja()
    {
        var lobby = Lobby(0.5f);
        var rival = Rival();
        Assert.Equal("Rival", Name(lobby, rival.PlayerNumber));
        Assert.Equal(2, NetworkPlayer.Bots.Count);
        Game.Hole(1, 7, 0);
        var remote = GamePlayerManager.GetGamePlayer(rival.PlayerNumber);
        Assert.Equal((false, "Rival"), (remote.IsBot, remote.DisplayName));
        for (int i = 0; i < 5; i++)   // its ninja's position, at its tick rate
        {
            rival.CallCmdSyncTransform(new Vector3(5, 0, 20 + 10 * i), Vector3.zero);
            Host.Run(0.2f);
        }
        Assert.InRange(remote.RunningBehavior.transform.position.z, 45, 60);
        rival.CallCmdSendChat(GolfChatController.Emotes.happy);
        Assert.NotNull(Game.Find<ChatBubbleController>());
        rival.CallCmdSetClub("TigerIron");   // the club it picks, then its shot with it
        Assert.Equal("TigerIron", remote.GolfController.CurrentClub.CatalogData.ItemId);
        rival.CallCmdHitBall(remote.Ball.transform.position, 0.8f, 0);
        Host.Run(0.5f);
        Assert.True(remote.Ball.InFlight());
    }

    // The rival's client sends its position only while it moves: after standing still, its ninja follows it again at once.
    [Fact]
    public void ARemotePlayerWhoStoodStillIsFollowedAgainWhenItMoves()
    {
        Lobby(0.5f);
        var rival = Rival();
        Game.Hole(1, 7, 0);
        var remote = GamePlayerManager.GetGamePlayer(rival.PlayerNumber).RunningBehavior.transform;
        for (int z = 10; z <= 60; z += 10)
        {
            rival.CallCmdSyncTransform(new Vector3(5, 0, z), Vector3.zero);
            Host.Run(z == 10 ? 3 : 0.2f);   // it stands still for 3 s after the first
        }
        Host.Run(0.2f);
        Assert.InRange(remote.position.z, 45, 60);
    }

    // The rank popup asks for a hole's board; a new game clears the leaderboard cache before the answer comes.
    [Fact]
    public void ALeaderboardAnswerAfterTheCacheIsClearedStillReachesTheRankPopup()
    {
        Game.StartReturningPlayer(() => PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
            { FunctionName = "endGame", FunctionParameter = new { resort = 0, hole = 2, score = 40, strokes = 3, coins = 0 } }, r => { }, e => { }));
        Game.Do("MainMenuController.OpenPopupRank", 0.5f);
        Game.Call("RankPopupController.TabClicked", "Hole2");
        Game.Find<LeaderboardData>().ClearCache();
        Host.Run(0.5f);
        Assert.Contains("playerName [LeaderboardEntry]: " + PlayFabManager.DisplayName, Program.Screen());
    }
}
