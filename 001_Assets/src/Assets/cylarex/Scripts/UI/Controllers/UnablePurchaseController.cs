/*
 * Popup telling the player how much more gold or gems a purchase needs. SetPriceDif stores the
 * shortfall, writes the message and shows only the matching buy button. Each buy button opens the
 * MainMenuController's purchase popup first, then closes this popup through its PopupController.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnablePurchaseController : MonoBehaviour
{
    #region Variables
    #region References

    private MainMenuController mainMenuController;

    #endregion References

    #region UI Elements

    public Text earnText;

    public GameObject goldButton;
    public GameObject gemsButton;

    #endregion UI Elements

    private int priceDifference;

    #endregion Variables

    #region MonoB
    // Use this for initialization
    void Start()
    {
        mainMenuController = FindObjectOfType<MainMenuController>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion MonoB

    #region Init

    public void SetPriceDif(int dif, bool isGold)
    {
        priceDifference = dif;
        SetText(isGold);
        goldButton.SetActive(isGold);
        gemsButton.SetActive(!isGold);
    }

    private void SetText(bool isGold)
    {
        string currencyType;

        if (isGold)
            currencyType = "gold";
        else
            currencyType = "gems";

        // With a difference of 150 for gold, this reads "Please earn 150 more gold to complete
        // purchase."
        var text = "Please earn " + priceDifference + " more " + currencyType + " to complete purchase.";
        earnText.text = text;
    }

    #endregion UnInit

    #region ButtonFunctions

    public void ClickOkay()
    {
        GetComponent<PopupController>().CloseCurrentScreen();
    }

    public void BuyGold()
    {
        mainMenuController.OpenPopupBuyGold();
        ClickOkay();
    }

    public void BuyGems()
    {
        mainMenuController.OpenPopupBuyGems();
        ClickOkay();
    }
    #endregion ButtonFunctions
}
