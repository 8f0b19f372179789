/*
 * Builds the club selection list for one club type. Each Init method instantiates a ClubController
 * row under content for every club of that type in the local player's inventory and records it.
 * RefreshSelected then asks every recorded row to re-check its selected banner.
 */
using NGCore.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class ClubSelectController : MonoBehaviour
{
    public GameObject clubPrefab;
    public GameObject content;
    public Text clubType;

    /// <summary>
    /// Every row created by any Init call is added here. Nothing in this class clears the list or
    /// destroys rows, so calling Init twice adds a second set of rows.
    /// </summary>
    private List<GameObject> clubObjects = new List<GameObject>();
    
    void Start()
    {   
    }
    
    /// <summary>
    /// Only changes the heading text. The rows are chosen by whichever Init method is called.
    /// </summary>
    public void SetClubType(string clubType)
    {
        this.clubType.text = clubType;
    }
    
    /// <summary>
    /// The six Init methods differ only in the ClubType they request from the inventory.
    /// </summary>
    public void InitDriver()
    {
        GameObject clubObject;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Driver))
        {
            clubObject = Instantiate(clubPrefab, content.transform);
            clubObject.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(clubObject);
        }
    }
    
    public void InitWood()
    {
        GameObject clubObject;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Wood))
        {
            clubObject = Instantiate(clubPrefab, content.transform);
            clubObject.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(clubObject);
        }
    }
    
    public void InitIron()
    {
        GameObject clubObject;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Iron))
        {
            clubObject = Instantiate(clubPrefab, content.transform);
            clubObject.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(clubObject);
        }
    }
    
    public void InitNinjaIron()
    {
        GameObject clubObject;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.NinjaIron))
        {
            clubObject = Instantiate(clubPrefab, content.transform);
            clubObject.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(clubObject);
        }
    }
    
    public void InitWedge()
    {
        GameObject clubObject;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Wedge))
        {
            clubObject = Instantiate(clubPrefab, content.transform);
            clubObject.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(clubObject);
        }
    }
    
    public void InitPutter()
    {
        GameObject clubObject;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Putter))
        {
            clubObject = Instantiate(clubPrefab, content.transform);
            clubObject.GetComponent<ClubController>().SetClub(club);
        
            clubObjects.Add(clubObject);
        }
    }
    
    /// <summary>
    /// Used after the equipped club changes, so that exactly the rows matching the current
    /// equipment show their banner.
    /// </summary>
    public void RefreshSelected()
    {
        foreach (var o in clubObjects)
        {
            o.GetComponent<ClubController>().CheckSelected();
        }
    }
}
