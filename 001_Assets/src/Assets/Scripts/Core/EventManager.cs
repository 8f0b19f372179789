using System;
using NGCore.Data;
using PlayFab.ClientModels;

public static class EventManager
{
    // Game modes
    public static event Action<GamePlayer> OnEnterGameMode;
    public static event Action<GamePlayer, NinjaGameMode> OnRequestEnterGameMode;
    public static event Action OnSwitchToRunning;
    public static event Action OnSwitchToGolf;

    // Multiplayer
    public static event Action OnServerConnectionClosed;
    public static event Action<NetworkPlayer.PlayerSyncData> OnHasOpponentPlayerData;
    public static event Action<string> OnRemoveLobbyPlayer;
    public static event Action OnCancelMatchmaking;

    // Backend
    public static event Action<PlayerProfileModel> OnGetPlayerProfileData;
    public static event Action<string> OnSaveUserName;
    public static event Action OnConnectionFailure;
    public static event Action OnHasAllData;
    public static event Action<InventoryItem<GolfClub>> OnClubSelectionChanged;

    public static void SendEnterGameMode(GamePlayer player)
    {
        OnEnterGameMode?.Invoke(player);
    }

    public static void SendRequestEnterGameMode(GamePlayer player, NinjaGameMode gameMode)
    {
        OnRequestEnterGameMode?.Invoke(player, gameMode);
    }

    public static void SendSwitchToRunning()
    {
        OnSwitchToRunning?.Invoke();
    }

    public static void SendSwitchToGolf()
    {
        OnSwitchToGolf?.Invoke();
    }

    public static void SendServerConnectionClosed()
    {
        OnServerConnectionClosed?.Invoke();
    }

    public static void SendHasOpponentPlayerData(NetworkPlayer.PlayerSyncData playerSyncData)
    {
        OnHasOpponentPlayerData?.Invoke(playerSyncData);
    }

    public static void SendRemoveLobbyPlayer(string playFabId)
    {
        OnRemoveLobbyPlayer?.Invoke(playFabId);
    }

    public static void SendCancelMatchmaking()
    {
        OnCancelMatchmaking?.Invoke();
    }

    public static void SendGetPlayerProfileData(PlayerProfileModel playerProfile)
    {
        OnGetPlayerProfileData?.Invoke(playerProfile);
    }

    public static void SendSaveUserName(string userName)
    {
        OnSaveUserName?.Invoke(userName);
    }

    public static void SendConnectionFailure()
    {
        OnConnectionFailure?.Invoke();
    }

    public static void SendHasAllData()
    {
        OnHasAllData?.Invoke();
    }

    public static void SendClubSelectionChanged(InventoryItem<GolfClub> club)
    {
        OnClubSelectionChanged?.Invoke(club);
    }
}
