/*
 * Keeps a club card in step with the local player's club and cycles clubs by terrain on request.
 * Start takes the golf controller of a local player and shows its club. Update compares that
 * controller's club data with the cached currentClub and refreshes the card whenever they differ.
 * NextClub picks the next club from a rotation chosen by the ball's terrain, then resets the aim
 * guide and refreshes the card.
 */
using NGCore.Data;
using UnityEngine;

public class ClubChangeController : MonoBehaviour
{
    private GolfController golfController;
    private GolfClub currentClub;

    public ClubCardController clubCard;

    private void Start()
    {
        foreach (var gp in FindObjectOfType<GamePlayerManager>().GamePlayers)
        {
            if (gp.IsLocalPlayer())
            {
                golfController = gp.GolfController;

                UpdateClub();
            }
        }
    }

    private void Update()
    {
        if (golfController.CurrentClub != null && golfController.CurrentClub.CatalogData != currentClub)
        {
            UpdateClub();
        }
    }

    public void NextClub()
    {
        // The rotation below is chosen from the controller's club, read fresh here rather than
        // taken from the cached value.
        currentClub = golfController.CurrentClub.CatalogData;

        switch (golfController.GetCurrentTerrain())
        {
            //TEE ball for DRIVER on tee!
            case GolfTerrain.TerrainType.TEE:
                // On the tee the order is Driver, Wood, Iron, Wedge, then Driver again; any other
                // club type is left unchanged.
                switch (currentClub.ClubType)
                {
                    case ClubType.Driver:
                        golfController.SetClubWood();
                        break;
                    case ClubType.Wood:
                        golfController.SetClubIron();
                        break;
                    case ClubType.Iron:
                        golfController.SetClubWedge();
                        break;
                    case ClubType.Wedge:
                        golfController.SetClubDriver();
                        break;
                }
                break;
            case GolfTerrain.TerrainType.FAIRWAY:
            case GolfTerrain.TerrainType.ROCK:
            case GolfTerrain.TerrainType.BRIDGE:
                // Off the tee the driver drops out of the order: Wood, Iron, Wedge, then Wood. A
                // held driver, or any other club, stays as it is.
                switch (currentClub.ClubType)
                {
                    case ClubType.Wood:
                        golfController.SetClubIron();
                        break;
                    case ClubType.Iron:
                        golfController.SetClubWedge();
                        break;
                    case ClubType.Wedge:
                        golfController.SetClubWood();
                        break;
                }
                break;
            case GolfTerrain.TerrainType.GREEN:
                // On the green, only a held putter is set again; any other club is kept.
                if (currentClub.ClubType == ClubType.Putter)
                {
                    golfController.SetClubPutter();
                }
                break;
            case GolfTerrain.TerrainType.SAND:
            case GolfTerrain.TerrainType.ROUGH:
            case GolfTerrain.TerrainType.DEEP_ROUGH:
                // In sand and rough the same rule holds for the ninja iron.
                if (currentClub.ClubType == ClubType.NinjaIron)
                {
                    golfController.SetClubNinjaIron();
                }
                break;
        }
        // This runs for every terrain, including ones with no case, so the guide resets even when
        // the club did not change.
        golfController.ResetGuide();
        UpdateClub();
    }

    private void UpdateClub()
    {
        // With no current club, the card keeps showing the last club it was given.
        if (golfController.CurrentClub != null)
        {
            currentClub = golfController.CurrentClub.CatalogData;
            clubCard.SetClub(currentClub);
        }
    }
}
