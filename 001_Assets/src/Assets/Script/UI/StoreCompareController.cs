/*
 * Runs the store popup that compares a current club with a club from the store. SetClubs fills
 * both stat columns. SetSelectClub also takes the gold and gem prices from the selected club's
 * CurrencyPrices. CompareStats tints each of the selected club's stats green when it is higher,
 * red when it is lower, and leaves equal stats untouched; both clubs must be set first. The buy
 * buttons pass the selected club and its stored price to MainMenuController, which Start must
 * already have found.
 */
using UnityEngine;
using UnityEngine.UI;
using NGCore.Data;

public class StoreCompareController : MonoBehaviour
{
    private MainMenuController mainMenuController;
    private StoreScreenController storeScreenController;

    public Text currName;
    public Text selectName;
    public Text currPower;
    public Text currAcc;
    public Text currTop;
    public Text currBack;
    public Text currFocus;
    public Text selectPower;
    public Text selectAcc;
    public Text selectTop;
    public Text selectBack;
    public Text selectFocus;
    public Text goldPriceText;
    public Text gemPriceText;

    private int goldPrice;
    private int gemPrice;
    private NGCore.Data.GolfClub currClubItem;
    private NGCore.Data.GolfClub selectClubItem;

    // Use this for initialization
    private void Start()
    {
        mainMenuController = FindObjectOfType(typeof(MainMenuController)) as MainMenuController;

        storeScreenController = FindObjectOfType<StoreScreenController>();
    }

    public void SetClubs(GolfClub curr, GolfClub selected)
    {
        SetCurrClub(curr);
        SetSelectClub(selected);
    }

    public void SetCurrClub(GolfClub club)
    {
        currClubItem = club;
        currName.text = club.DisplayName;
        currPower.text = club.Power.ToString();
        currAcc.text = club.Accuracy.ToString();
        currTop.text = club.TopSpin.ToString();
        currBack.text = club.BackSpin.ToString();
        currFocus.text = club.Focus.ToString();
    }

    public void SetSelectClub(GolfClub club)
    {
        selectClubItem = club;
        selectName.text = club.DisplayName;
        selectPower.text = club.Power.ToString();
        selectAcc.text = club.Accuracy.ToString();
        selectTop.text = club.TopSpin.ToString();
        selectBack.text = club.BackSpin.ToString();
        selectFocus.text = club.Focus.ToString();

        // A later price in the same currency overwrites an earlier one. A currency the club does
        // not list keeps the price from the previous call, or 0 on the first call.
        foreach (Cost cost in club.CurrencyPrices)
        {
            if (cost.Currency == CurrencyType.Gold)
            {
                goldPrice = cost.Amount;
            }
            else if (cost.Currency == CurrencyType.Gems)
            {
                gemPrice = cost.Amount;
            }
        }

        goldPriceText.text = goldPrice.ToString() + " Gold";
        gemPriceText.text = gemPrice.ToString() + " Gems";
    }

    public void CompareStats()
    {
        // Equal values change no colour, so a tint set by an earlier comparison stays on that
        // label.
        if (selectClubItem.Power > currClubItem.Power)
        {
            // Color32 takes bytes, so (0, 255, 0, 255) is opaque pure green and (255, 0, 0, 255)
            // is opaque pure red.
            selectPower.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClubItem.Power < currClubItem.Power)
        {
            selectPower.color = new Color32(255, 0, 0, 255);
        }

        if (selectClubItem.Accuracy > currClubItem.Accuracy)
        {
            selectAcc.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClubItem.Accuracy < currClubItem.Accuracy)
        {
            selectAcc.color = new Color32(255, 0, 0, 255);
        }

        if (selectClubItem.TopSpin > currClubItem.TopSpin)
        {
            selectTop.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClubItem.TopSpin < currClubItem.TopSpin)
        {
            selectTop.color = new Color32(255, 0, 0, 255);
        }

        if (selectClubItem.BackSpin > currClubItem.BackSpin)
        {
            selectBack.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClubItem.BackSpin < currClubItem.BackSpin)
        {
            selectBack.color = new Color32(255, 0, 0, 255);
        }

        if (selectClubItem.Focus > currClubItem.Focus)
        {
            selectFocus.color = new Color32(0, 255, 0, 255);
        }
        else if (selectClubItem.Focus < currClubItem.Focus)
        {
            selectFocus.color = new Color32(255, 0, 0, 255);
        }
    }

    private void GetCurrClub()
    {
    }

    public void ClickCancel()
    {
        GetComponent<PopupController>().CloseCurrentScreen();
    }

    public void BuyWithGold()
    {
        // The price passed is the gold price read during the latest SetSelectClub.
        mainMenuController.MakePurchaseWithGold(selectClubItem, goldPrice);
    }

    public void BuyWithGems()
    {
        // The price passed is the gem price read during the latest SetSelectClub.
        mainMenuController.MakePurchaseWithGems(selectClubItem, gemPrice);
    }
}
