/*
 * Builds the store screen and switches between its gold and gems tabs. Start picks the opening tab
 * from the MainMenuController's StoreTarget. It then fills the gold and gem lists by joining the
 * IAP product list with the IAP catalog, and lists every club that has a currency price. Only
 * after that does it open the chosen tab. The purchase and navigation buttons pass straight
 * through to the MainMenuController, which Start must have found before any button is pressed.
 */
using NGCore.Data;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class StoreScreenController : MonoBehaviour
{
    #region Variables
    #region Transforms/GameObjects
    [Header("Tabs")]
    public GameObject goldPage;
    public GameObject gemsPage;
    [SerializeField] private Transform goldItemContent = null;
    [SerializeField] private Transform gemItemContent = null;

    #endregion Transforms/GameObjects

    #region Buttons
    [Header("Button References")]
    public Button goldButton;
    public Button gemsButton;
    #endregion Buttons

    #region ColourBlocks
    [Header("Active Tab Colours")]
    public ColorBlock activeColours;

    [Header("Unactive Tab Colours")]
    public ColorBlock UnactiveColours;
    #endregion ColourBlocks

    #region Iap UI
    [Header("Iap Ui Item Prefab")]
    [SerializeField] private IapItemUi iapUiItemPrefab;
    #endregion Iap UI

    #region Club UI
    [Header("Store Club Prefab")]
    [SerializeField] private StoreClubController storeClubPrefab;
    [SerializeField] private Transform clubItemContent = null;
    #endregion Club UI

    #region References
    private MainMenuController mainMenuController;
    #endregion References

    #region Enums
    public enum Tabs
    {
        Gold,
        Gems
    }
    #endregion Enums

    #region Properties
    public Tabs CurrentTab { get; set; }
    #endregion Properties
    #endregion Variables

    #region MonoB
    private void Start()
    {
        mainMenuController = FindObjectOfType<MainMenuController>();

        // Pick what tab to start on.
        var target = mainMenuController.StoreTarget;

        // Any other target leaves CurrentTab as it was. That is Gold unless it was set earlier,
        // since Gold is the enum's first member.
        switch (target)
        {
            case StoreButton.StoreButtonTarget.Gems:
                CurrentTab = Tabs.Gems;
                break;
            case StoreButton.StoreButtonTarget.Gold:
                CurrentTab = Tabs.Gold;
                break;
        }

        LoadIapItems();
        LoadClubs();

        switch (CurrentTab)
        {
            case Tabs.Gold:
                OpenGoldPage();
                break;

            case Tabs.Gems:
                OpenGemsPage();
                break;
        }
    }

    private void LoadIapItems()
    {
        foreach (var product in IAP.Products)
        {
            // Products whose payout subtype maps to neither Gold nor Gems are skipped.
            switch (CurrencyTypeConverter.FromString(product.payout.subtype))
            {
                case CurrencyType.Gold:
                    AddIapItem(goldItemContent, product);
                    break;

                case CurrencyType.Gems:
                    AddIapItem(gemItemContent, product);
                    break;
            }
        }
    }

    private void LoadClubs()
    {
        foreach (var club in DataStore.ClubCatalog.GetItems())
        {
            // Clubs with no currency price at all are left out of the store.
            if (club.CurrencyPrices.Any())
            {
                var item = Instantiate(storeClubPrefab, clubItemContent);
                item.SetClub(club);
            }
        }
    }

    private void AddIapItem(Transform parent, ProductDefinition product)
    {
        // A product missing from the IAP catalog, or one without a RealMoney price, gets no entry.
        if (DataStore.IapCatalog.TryGetItemById(product.id, out var iapResult))
        {
            var priceTag = iapResult.CurrencyPrices.FirstOrDefault(price => price.Currency == CurrencyType.RealMoney);

            if (priceTag == null)
                return;
            
            // The amount is divided by 100, so 499 becomes 4.99 and is shown as "$4.99".
            var price = priceTag.Amount / 100f;

            var item = Instantiate(iapUiItemPrefab, parent);
            item.DisplayName = iapResult.DisplayName;
            item.ProductID = product.id;
            item.Price = $"${price:F2}";
            item.Contents = iapResult.Description;
            item.SetIconType(CurrencyTypeConverter.FromString(product.payout.subtype));
        }
    }

    #endregion MonoB

    #region ButtonFunctions

    public void OpenClubCompare(GolfClub selectedClub)
    {
        mainMenuController.OpenStoreCompare(selectedClub);
    }

    public void BuyGold()
    {
        mainMenuController.OpenPopupBuyGold();
    }

    public void BuyGems()
    {
        mainMenuController.OpenPopupBuyGems();
    }

    public void BackButton()
    {
        mainMenuController.GoToHomeScreen();
    }

    public void OpenGoldPage()
    {
        CurrentTab = Tabs.Gold;
        // Clearing both tabs first leaves exactly one page active and one button using the active
        // colours.
        CloseTabs();
        goldPage.SetActive(true);
        goldButton.colors = activeColours;
    }

    public void OpenGemsPage()
    {
        CurrentTab = Tabs.Gems;
        CloseTabs();
        gemsPage.SetActive(true);
        gemsButton.colors = activeColours;
    }
    
    private void CloseTabs()
    {
        goldPage.SetActive(false);
        gemsPage.SetActive(false);
        goldButton.colors = UnactiveColours;
        gemsButton.colors = UnactiveColours;
    }
    #endregion
}
