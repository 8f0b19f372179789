/*
 * Switches the currency purchase popup between its gold and gem option panels and passes a chosen
 * amount of that currency to IAP.BuyCurrency.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyPurchaseController : MonoBehaviour
{
    public Text title;
    public GameObject goldOptions;
    public GameObject gemOptions;
    
    /// <summary>
    /// SetGems and SetGold each show one panel, hide the other and set the title to match.
    /// </summary>
    public void SetGems()
    {
        goldOptions.SetActive(false);
        gemOptions.SetActive(true);
        title.text = "Buy Gems";
    }
    
    public void SetGold()
    {
        goldOptions.SetActive(true);
        gemOptions.SetActive(false);
        title.text = "Buy Gold";
    }

    public void PurchaseGold(int amount)
    {
        IAP.BuyCurrency(NGCore.Data.CurrencyType.Gold, amount);
    }

    public void PurchaseGems(int amount)
    {
        IAP.BuyCurrency(NGCore.Data.CurrencyType.Gems, amount);
    }
}
