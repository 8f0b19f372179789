using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Multiplayer through the in-process game server: the command line, matchmaking to a full lobby, cancel, a bot's turn.
public class MultiplayerTests
{
    static MatchmakingController Lobby()
    {
        Game.StartReturningPlayer();
        CommandLineArgs.IsMultiplayer = true;
        Game.Call("MainController.TransitionToMatchmaking", "0");
        Host.Run(1.5f);
        return Game.Find<MatchmakingController>();
    }

    static string Name(MatchmakingController lobby, int seat) => lobby.nameLocations[seat].GetComponent<Text>().text;

    [Fact]
    public void CommandLineTurnsOnMultiplayerAndCanNameTheServer()
    {
        CommandLineArgs.Read(new[] { "NinjaGolf", "-multiplayer", "-ip", "10.0.0.5", "-port", "7000" });
        Assert.Equal((true, "10.0.0.5", 7000, false), (CommandLineArgs.IsMultiplayer, CommandLineArgs.IpAddress, CommandLineArgs.Port, CommandLineArgs.UsePlayFabGameServer));
        CommandLineArgs.Read(new[] { "NinjaGolf", "-multiplayer" });
        Assert.Equal((true, null, 0, true), (CommandLineArgs.IsMultiplayer, CommandLineArgs.IpAddress, CommandLineArgs.Port, CommandLineArgs.UsePlayFabGameServer));
        CommandLineArgs.Read(new[] { "NinjaGolf" });
        Assert.False(CommandLineArgs.IsMultiplayer);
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
        var lobby = Lobby();
        Game.Call("MatchmakingController.CancelSearch");
        Host.Run(3);
        Assert.Null(NetworkPlayer.LocalNetworkPlayer);
        Assert.Null(Game.Find<ClientConnection>());
        Assert.True(Game.SceneLoaded(MainController.MainMenuSceneName));
        Assert.False(Game.SceneLoaded(MainController.MatchmakingSceneName));
    }
}
