/*
 * Debug picker for the six club slots. Start sorts every catalog club by ClubType and creates a
 * ClubDebugButtonController button for each under that type's content area. Those buttons call
 * SetClub, which stores the choice for its slot and shows its name. AcceptButton fills every
 * unchosen slot with a placeholder club, passes all six clubs to the local player's
 * GolfController, and hides the panel.
 */
using NGCore;
using NGCore.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugClubSelect : MonoBehaviour
{
    /// <summary>
    /// These hold the current pick for each slot. They stay null until a button is clicked or
    /// SetOfflineClubs fills them, and they keep their values when the panel is closed and
    /// reopened.
    /// </summary>
    private GolfClub driver, iron, ninjaIron, wood, wedge, putter;

    public GameObject DebugClubPrefab;
    
    [Header("Club Contents")]
    public GameObject driversContent;
    public GameObject woodContent;
    public GameObject ironContent;
    public GameObject ninjaIronContent;
    public GameObject wedgeContent;
    public GameObject putterContent;

    [Header("Club Text")]
    public Text driverText;
    public Text woodText;
    public Text ironText;
    public Text ninjaIronText;
    public Text wedgeText;
    public Text putterText;

    private List<GolfClub> drivers = new List<GolfClub>();
    private List<GolfClub> woods = new List<GolfClub>();
    private List<GolfClub> irons = new List<GolfClub>();
    private List<GolfClub> ninjaIrons = new List<GolfClub>();
    private List<GolfClub> wedges = new List<GolfClub>();
    private List<GolfClub> putters = new List<GolfClub>();

    private void Start()
    {
        // A catalog club whose ClubType is none of the six listed here gets no button.
        foreach (var item in DataStore.ClubCatalog.GetItems())
        {
            if (item.ClubType == ClubType.Driver)
            {
                drivers.Add(item);
            }
            else if (item.ClubType == ClubType.Wood)
            {
                woods.Add(item);
            }
            else if (item.ClubType == ClubType.Iron)
            {
                irons.Add(item);
            }
            else if (item.ClubType == ClubType.NinjaIron)
            {
                ninjaIrons.Add(item);
            }
            else if (item.ClubType == ClubType.Wedge)
            {
                wedges.Add(item);
            }
            else if (item.ClubType == ClubType.Putter)
            {
                putters.Add(item);
            }
        }
        
        // Every club gets its own button, and the order follows the catalog's order within each
        // type.
        foreach (var d in drivers)
        {
            var c = Instantiate(DebugClubPrefab, driversContent.transform);
            c.GetComponent<ClubDebugButtonController>().SetClub(d);
        }
        foreach (var w in woods)
        {
            var c = Instantiate(DebugClubPrefab, woodContent.transform);
            c.GetComponent<ClubDebugButtonController>().SetClub(w);
        }
        foreach (var i in irons)
        {
            var c = Instantiate(DebugClubPrefab, ironContent.transform);
            c.GetComponent<ClubDebugButtonController>().SetClub(i);
        }
        foreach (var n in ninjaIrons)
        {
            var c = Instantiate(DebugClubPrefab, ninjaIronContent.transform);
            c.GetComponent<ClubDebugButtonController>().SetClub(n);
        }
        foreach (var w in wedges)
        {
            var c = Instantiate(DebugClubPrefab, wedgeContent.transform);
            c.GetComponent<ClubDebugButtonController>().SetClub(w);
        }
        foreach (var p in putters)
        {
            var c = Instantiate(DebugClubPrefab, putterContent.transform);
            c.GetComponent<ClubDebugButtonController>().SetClub(p);
        }
    }
    
    /// <summary>
    /// A slot is filled with a placeholder only when it is still empty, so clubs picked earlier are
    /// kept. The placeholders are stored, so later calls reuse them instead of building new ones.
    /// </summary>
    public void SetOfflineClubs()
    {
        GolfController golfController = GamePlayerManager.LocalPlayer.GolfController;
        
        if (driver == null)
        { 
            driver = new GolfClub("Offline Driver", ClubType.Driver, 1, 1, 1, 1, 1, 0, 0);
        }

        if (wood == null)
        {
            wood = new GolfClub("Offline Wood", ClubType.Wood, 1, 1, 1, 1, 1, 0, 0);
        }
        
        if (iron == null)
        {
            iron = new GolfClub("Offline Iron", ClubType.Iron, 1, 1, 1, 1, 1, 0, 0);
        }
        
        if (ninjaIron == null)
        {
            ninjaIron = new GolfClub("Offline Ninja Iron", ClubType.NinjaIron, 1, 1, 1, 1, 1, 0, 0);
        }

        if (wedge == null)
        {
            wedge = new GolfClub("Offline Wedge", ClubType.Wedge, 1, 1, 1, 1, 1, 0, 0);
        }
        
        if (putter == null)
        {
            putter = new GolfClub("Offline Putter", ClubType.Putter, 1, 1, 1, 1, 1, 0, 0);
        }
        
        // Always sends all six slots, even if only one was changed.
        golfController.SetDebugGolfClubs(driver, wood, iron, ninjaIron, wedge, putter);
    }

    /// <summary>
    /// Only the matching slot and its label change. A club of any other type is ignored.
    /// </summary>
    public void SetClub(GolfClub club)
    {
        switch (club.ClubType)
        {
            case ClubType.Driver:
                driver = club;
                driverText.text = club.DisplayName;
                break;
            case ClubType.Wood:
                wood = club;
                woodText.text = club.DisplayName;
                break;
            case ClubType.Iron:
                iron = club;
                ironText.text = club.DisplayName;
                break;
            case ClubType.NinjaIron:
                ninjaIron = club;
                ninjaIronText.text = club.DisplayName;
                break;
            case ClubType.Wedge:
                wedge = club;
                wedgeText.text = club.DisplayName;
                break;
            case ClubType.Putter:
                putter = club;
                putterText.text = club.DisplayName;
                break;
        }
    }

    /// <summary>
    /// Hides the panel without applying the picks. They stay stored for a later Accept.
    /// </summary>
    public void CloseButton()
    {
        gameObject.SetActive(false);
    }

    public void AcceptButton()
    {
        SetOfflineClubs();
        gameObject.SetActive(false);
    }
}
