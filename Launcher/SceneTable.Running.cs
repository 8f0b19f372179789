// The scene table's running: the enemies and pickups on each hole.
using System;
using UnityEngine;

public static partial class SceneTable
{
    static void Enemies(int hole)
    {
    }

    static void RunningPrefabs()
    {
    }
}
