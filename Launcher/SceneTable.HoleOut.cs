// The scene table's hole-out: the reward canvas, the end-game screen and the victory screen.
using System;
using UnityEngine;

public static partial class SceneTable
{
    static void HoleOutPrefabs()
    {
    }
}
