// The scene table's multiplayer: the matchmaking scene and the networked player.
using System;
using UnityEngine;

public static partial class SceneTable
{
    static void Matchmaking()
    {
        Root("MatchmakingController", typeof(MatchmakingController));
    }

    static void MultiplayerPrefabs()
    {
    }
}
