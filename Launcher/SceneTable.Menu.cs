// The scene table's main menu: the menu scene and the screens and popups it instantiates.
using System;
using UnityEngine;

public static partial class SceneTable
{
    static void MainMenu()
    {
        Root("MainMenuController", typeof(MainMenuController));
    }

    static void MenuPrefabs()
    {
    }
}
