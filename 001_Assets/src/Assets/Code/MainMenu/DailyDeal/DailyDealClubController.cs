/*
 * Fills a daily-deal club card from a GolfClub, showing its name, an icon loaded from Resources
 * under ClubIcons by item id, and its gem price, and keeps the club and the store screen
 * controller.
 */
using NGCore.Data;
using UnityEngine;
using UnityEngine.UI;

public class DailyDealClubController : MonoBehaviour
{
    private StoreScreenController storeScreenController;

    [Header("References")]
    public Text clubNameText;
    public Text rarityText;
    public Image rarityColor;
    public Image clubImage;
    public Slider collectedSlider;
    public Text collectedText;
    public Text price;

    private GolfClub club;

    
    public void SetClub(GolfClub club, StoreScreenController store)
    {
        this.club = club;
        clubNameText.text = club.DisplayName;
        clubImage.sprite = Resources.Load<Sprite>("ClubIcons/" + club.ItemId);
        
        // Only gem costs are shown: if there are several, the last one wins, and if there are none
        // the price text keeps its old value.
        foreach (Cost c in club.CurrencyPrices)
        {
            if (c.Currency == CurrencyType.Gems)
            {
                price.text = c.Amount.ToString();
            }
        }

        storeScreenController = store;
    }

    public void OnTap()
    {
    }
}
