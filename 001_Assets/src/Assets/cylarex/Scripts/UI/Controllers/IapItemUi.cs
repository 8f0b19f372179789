using NGCore.Data;
using UnityEngine;
using UnityEngine.UI;

// One currency pack of the store screen, bought through IAP.
public class IapItemUi : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Text displayNameText;
    [SerializeField] private Text priceText;
    [SerializeField] private Text contentsText;
    [SerializeField] private Image icon;

    [Header("Icons")]
    [SerializeField] private Sprite goldIcon;
    [SerializeField] private Sprite gemsIcon;

    public string ProductID { get; set; }

    public string DisplayName
    {
        get { return displayNameText.text; }
        set { displayNameText.text = value; }
    }

    public string Price
    {
        get { return priceText.text; }
        set { priceText.text = value; }
    }

    public string Contents
    {
        get { return contentsText.text; }
        set { contentsText.text = value; }
    }

    public void SetIconType(CurrencyType currencyType)
    {
        icon.sprite = currencyType == CurrencyType.Gems ? gemsIcon : goldIcon;
    }

    public void Buy()
    {
        IAP.BuyProductID(ProductID);
    }
}
