using NGCore.Data;
using UnityEngine;
using UnityEngine.UI;

public class ClubDebugButtonController : MonoBehaviour
{
    private GolfClub club;
    
    public void SetClub(GolfClub c)
    {
        club = c;
        GetComponentInChildren<Text>().text = club.DisplayName;
    }
    
    /// <summary>
    /// Hands this club to the first DebugClubSelect found in the scene.
    /// </summary>
    public void ButtonClicked()
    {
        FindObjectOfType<DebugClubSelect>().SetClub(club);
    }
}
