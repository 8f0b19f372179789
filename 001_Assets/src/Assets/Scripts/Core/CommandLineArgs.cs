using UnityEngine;

public static class CommandLineArgs
{
    public static string IpAddress { get; private set; }
    public static int Port { get; private set; }
    public static bool IsMultiplayer { get; set; }
    public static bool IsPlayFabHostedServer { get; set; }
    public static string GameId { get; set; }
    public static string GameMode { get; set; }

    public static bool UsePlayFabGameServer = true;
}
