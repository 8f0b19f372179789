/*
 * Shows one store club entry. SetClub fills its name, gold price and icon from a GolfClub, and a
 * tap hands that club to the StoreScreenController found in Start for comparison.
 */
using UnityEngine;
using UnityEngine.UI;

using NGCore.Data;

public class StoreClubController : MonoBehaviour
{
    private StoreScreenController storeScreenController;

    public Text clubNameText;
    public Text clubPriceText;
    public Image clubImage;

    public GolfClub golfClub;

    private string clubName;
    private int clubPrice;

    // Use this for initialization
    void Start()
    {
        storeScreenController = FindObjectOfType<StoreScreenController>();
    }

    public void SetClub(GolfClub club)
    {
        golfClub = club;

        clubName = club.DisplayName;

        // Takes the first Gold price. If there is none, clubPrice keeps its earlier value, which
        // is 0 on a fresh entry.
        foreach (Cost cost in club.CurrencyPrices)
        {
            if (cost.Currency == NGCore.Data.CurrencyType.Gold)
            {
                clubPrice = cost.Amount;
                break;
            }
        }

        clubNameText.text = clubName;
        clubPriceText.text = clubPrice.ToString();

        var sprite = Resources.Load<Sprite>("ClubIcons/" + club.ItemId);
        // Falls back to the shared default icon when no sprite matches the club's ItemId.
        if (!sprite)
            sprite = Resources.Load<Sprite>("ClubIcons/DefaultClub");

        clubImage.sprite = sprite;
    }

    #region ButtonFunctions

    public void ClickClub()
    {
        storeScreenController.OpenClubCompare(golfClub);
    }

    #endregion ButtonFunctions
}
