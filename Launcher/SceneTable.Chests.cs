// The scene table's chests, tours and matchmaking: the chest screen, the matchmaking scene and
// the home screen's chest slots and course carousel.
using System;
using UnityEngine;

public static partial class SceneTable
{
    static void ChestScreen()
    {
        Root("ChestScreenController", typeof(ChestScreenController));
    }

    static void Matchmaking()
    {
        Root("MatchmakingController", typeof(MatchmakingController));
    }

    static void ChestPrefabs()
    {
    }
}
