/*
 * Runs an in-game debug overlay. On Start it finds the scene's GolfController and GameController
 * and locates its UI pieces by name. Every frame it writes the ball position and the current
 * terrain into two text fields. Buttons toggle the debug contents, open the club select panel, and
 * switch the local player's golf controller to running debug.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugGolfMenu : MonoBehaviour
{
    private GolfController golfController;
    private GameController gameController;

    /// <summary>
    /// debugMenu, ballPos and terrain are found at runtime rather than assigned in the Inspector.
    /// Update reads ballPos and terrain, so HookupDebugMenu has to run first, which Start ensures.
    /// </summary>
    private GameObject debugMenu;
    public GameObject clubSelect;

    private bool isDebugOpen;
    
    private Text ballPos;
    private Text terrain;


    void Start()
    {
        golfController = FindObjectOfType<GolfController>();
        gameController = FindObjectOfType<GameController>();
        HookupDebugMenu();
    }

    void Update()
    {
        UpdateBallPos();
        UpdateTerrain();
    }


    /// <summary>
    /// Each lookup runs only if the field is still empty, so a value already assigned is kept.
    /// DebugContents must be a direct child of this object, and BallPos and Terrain must be direct
    /// children of DebugContents, because only one level is searched.
    /// </summary>
    private void HookupDebugMenu()
    {
        //Debug Contents
        if (!debugMenu)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject o = transform.GetChild(i).gameObject;
                if (o.name == "DebugContents")
                {
                    debugMenu = o;
                    break;
                }
            }
        }
        
        //Ball Pos
        if (!ballPos)
        {
            for (int i = 0; i < debugMenu.transform.childCount; i++)
            {
                GameObject o = debugMenu.transform.GetChild(i).gameObject;
                if (o.name == "BallPos")
                {
                    ballPos = o.GetComponent<Text>();
                    break;
                }
            }
        }
        
        //Terrain
        if (!terrain)
        {
            for (int i = 0; i < debugMenu.transform.childCount; i++)
            {
                GameObject o = debugMenu.transform.GetChild(i).gameObject;
                if (o.name == "Terrain")
                {
                    terrain = o.GetComponent<Text>();
                    break;
                }
            }
        }

        //ClubSelect
        if (!clubSelect)
        {
            // ClubSelect, unlike the others, is searched for through
            // GeneralFunctions.SearchHierarchy starting from this transform.
            clubSelect = GeneralFunctions.SearchHierarchy(transform, "ClubSelect").gameObject;
        }
    }

    /// <summary>
    /// isDebugOpen mirrors the panel's active state as long as the panel is only opened and closed
    /// through these methods.
    /// </summary>
    public void ClickDebug()
    {
        if (isDebugOpen)
        {
            CloseDebug();
        }
        else
        {
            OpenDebug();
        }
    }

    private void OpenDebug()
    {
        isDebugOpen = true;
        debugMenu.SetActive(true);
    }

    private void CloseDebug()
    {
        isDebugOpen = false;
        debugMenu.SetActive(false);
    }

    private void UpdateBallPos()
    {
        // These readouts use the GolfController found at Start, while SwitchToRunningDebug goes
        // through GamePlayerManager.LocalPlayer instead.
        ballPos.text = golfController.GetBallPosition().ToString();
    }

    private void UpdateTerrain()
    {
        terrain.text = golfController.GetCurrentTerrain().ToString();
    }

    public void SwitchToRunningDebug()
    {
        GamePlayerManager.LocalPlayer.GolfController.SwitchToRunnningDebug();
    }

    public void OpenClubSelect()
    {
        if (clubSelect)
        {
            clubSelect.SetActive(true);
        }
    }
}
