using System;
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

    // Reads the switches the game was started with: -multiplayer, and -ip <address> -port <number> to
    // connect to that server instead of asking PlayFab's matchmaker for one
    public static void Read(string[] args)
    {
        // IsMultiplayer only checks whether the switch is present; it takes no value.
        IsMultiplayer = Array.IndexOf(args, "-multiplayer") >= 0;
        IpAddress = Value(args, "-ip");
        int port;
        // Port is 0 when -port is absent, is the last argument, or does not parse. Example: "-port
        // 7777" gives 7777, "-port x" gives 0.
        Port = int.TryParse(Value(args, "-port"), out port) ? port : 0;
        UsePlayFabGameServer = string.IsNullOrEmpty(IpAddress);
    }

    private static string Value(string[] args, string name)
    {
        int i = Array.IndexOf(args, name);
        // Returns null when the switch is missing or has nothing after it.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }
}
