/*
 * Shows a golf club's type name and icon on a card. If the club's own sprite is missing it uses
 * DefaultClub, and it skips the text or icon when either is not assigned.
 */
using NGCore.Data;
using UnityEngine;
using UnityEngine.UI;

public class ClubCardController : MonoBehaviour
{
    private GolfClub club;
    public Text clubName;
    public Image clubIcon;

    void Start()
    {

    }

    public void SetClub(GolfClub club)
    {
        this.club = club;
        if (clubName)
            clubName.text = club.ClubType.ToString();
        Sprite s = Resources.Load<Sprite>("ClubIcons/" + club.ItemId);
        // A missing resource gives null, so the default icon is loaded instead.
        if (!s)
            s = Resources.Load<Sprite>("ClubIcons/DefaultClub");
        if (clubIcon)
            clubIcon.sprite = s;
    }
}
