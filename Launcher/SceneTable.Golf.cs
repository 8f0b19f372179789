// The scene table's golf: the golf game scene, the player prefab and the holes' plain courses.
using System;
using UnityEngine;

public static partial class SceneTable
{
    static void GolfGame()
    {
        Root("GameController", typeof(GameController));
        Root("GamePlayerManager", typeof(GamePlayerManager));
    }

    static void Hole(int number)
    {
        Root("Hole", typeof(HoleController));
        Enemies(number);
    }

    static void GolfPrefabs()
    {
    }
}
