// The scene table's first-time flow: the setup scene and the tutorial hole.
using System;
using UnityEngine;

public static partial class SceneTable
{
    static void FirstTimeSetup()
    {
        Root("FtueController", typeof(FtueController));
        Root("MasterPopup", typeof(MasterPopupController));
        // The two ninjas to tap (OnMouseUp): male first, then female
        Root("NinjaMale", typeof(NinjaSelectController));
        Set(Root("NinjaFemale", typeof(NinjaSelectController)).GetComponent<NinjaSelectController>(), "type", NinjaSelectController.NinjaType.Female);
    }

    static void TutorialHole()
    {
        GolfGame();
        Hole(1);
        Root("TutorialController", typeof(TutorialController));
        Root("MasterPopup", typeof(MasterPopupController));
    }
}
