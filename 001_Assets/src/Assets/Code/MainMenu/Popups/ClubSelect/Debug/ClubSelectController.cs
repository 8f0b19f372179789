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

    private List<GameObject> clubObjects = new List<GameObject>();
    
    void Start()
    {   
    }
    
    public void SetClubType(string clubType)
    {
        this.clubType.text = clubType;
    }
    
    public void InitDriver()
    {
        GameObject obj;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Driver))
        {
            obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(obj);
        }
    }
    
    public void InitWood()
    {
        GameObject obj;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Wood))
        {
            obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(obj);
        }
    }
    
    public void InitIron()
    {
        GameObject obj;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Iron))
        {
            obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(obj);
        }
    }
    
    public void InitNinjaIron()
    {
        GameObject obj;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.NinjaIron))
        {
            obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(obj);
        }
    }
    
    public void InitWedge()
    {
        GameObject obj;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Wedge))
        {
            obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);

            clubObjects.Add(obj);
        }
    }
    
    public void InitPutter()
    {
        GameObject obj;
        foreach (var club in DataStore.LocalPlayerData.Inventory.GetClubsOfType(ClubType.Putter))
        {
            obj = Instantiate(clubPrefab, content.transform);
            obj.GetComponent<ClubController>().SetClub(club);
        
            clubObjects.Add(obj);
        }
    }
    
    public void RefreshSelected()
    {
        foreach (var o in clubObjects)
        {
            o.GetComponent<ClubController>().CheckSelected();
        }
    }
}
