// The scene table's chests, tours and the daily challenge: the chest screen and the home screen's
// chest slots, chest buttons and course carousel.
using System;
using UnityEngine;

public static partial class SceneTable
{
    static void ChestScreen()
    {
        Root("ChestScreenController", typeof(ChestScreenController));
    }

    static void ChestPrefabs()
    {
    }
}
