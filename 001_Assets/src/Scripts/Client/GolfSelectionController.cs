/*
 * Keeps a club-selection widget hovering above a target and shows the local player's current club
 * on it. The GolfController arrives through the enter-game-mode event or, if that was missed, from
 * GamePlayerManager polling in Update. After that, every frame re-reads the club and pushes it to
 * the ClubCardController on the child named "SelectedClub".
 */
using UnityEngine;

public class GolfSelectionController : MonoBehaviour
{
    public GolfController golfController;

    public GameObject target;
    public GameObject guidePos;

    GameObject currentClubButton;
    NGCore.Data.GolfClub currentClub;

    void Start()
    {
        HookupGolfSelectionController();
    }

    void OnEnable()
    {
        EventManager.OnEnterGameMode += OnEnterGameMode;
    }

    void OnDisable()
    {
        EventManager.OnEnterGameMode -= OnEnterGameMode;
    }

    void OnEnterGameMode(GamePlayer player)
    {
        if (player.IsLocalPlayer())
        {
            golfController = player.GolfController;
            currentClub = golfController.CurrentClub.CatalogData;
        }
    }

    void Update()
    {
        if (!golfController)
        {
            var player = GamePlayerManager.LocalPlayer;
            if (player != null)
            {
                golfController = player.GolfController;
                currentClub = golfController.CurrentClub.CatalogData;
            }
        }
        // Until a controller is found, or while a flyby plays, the widget is neither moved nor
        // refreshed.
        if (!golfController || golfController.FlybyAnimation)
            return;

        Vector3 pos = target.transform.position;
        pos.y += 50;
        transform.position = pos;
        Vector3 guidePosEuler = guidePos.transform.eulerAngles;
        transform.eulerAngles = guidePosEuler;
        CheckClub();
    }

	/// <summary>
	/// Searches direct children only and stops at the first one named exactly "SelectedClub"; if
	/// none exists, SetCurrentClub later fails.
	/// </summary>
	void HookupGolfSelectionController()
	{
        if (!currentClubButton)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject btn = transform.GetChild(i).gameObject;
                if (btn.name == "SelectedClub")
                {
                    currentClubButton = btn;
                    return;
                }
            }
        }
    }

    void CheckClub()
    {
        currentClub = golfController.CurrentClub.CatalogData;
        SetCurrentClub(currentClub);
    }
	
    public void SetCurrentClub(NGCore.Data.GolfClub current)
	{
        currentClubButton.GetComponent<ClubCardController>().SetClub(current);
    }
}
