// The scene table's first-time flow: the setup scene and the tutorial hole.
using System;
using UnityEngine;

public static partial class SceneTable
{
    static void FirstTimeSetup()
    {
        Root("FtueController", typeof(FtueController));
        Root("MasterPopup", typeof(MasterPopupController));
    }

    static void TutorialHole()
    {
        GolfGame();
        Hole(1);
        Root("TutorialController", typeof(TutorialController));
    }
}
