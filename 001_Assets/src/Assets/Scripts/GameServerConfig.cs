using System;
using PlayFab.ClientModels;

// The game server build that ClientConnection asks PlayFab's matchmaker for
[Serializable]
public class GameServerConfig
{
    public string buildVersion;
    public Region region;
}
