using System.Collections.Generic;
using NGCore.Data;
using NGCore.IAP;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAP : MonoBehaviour, IStoreListener
{
    private static IStoreController storeController;

    public static IEnumerable<ProductDefinition> Products { get; private set; } = new List<ProductDefinition>();

    // Registers the currency packs of the title's IAP data with the store
    public void Init()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (IAPDefinition iap in DataStore.IAPData.Iaps)
        {
            builder.AddProduct(iap.ProductID, ProductType.Consumable, null, new PayoutDefinition(PayoutType.Currency, iap.CurrencyType, iap.CurrencyAmount));
        }

        Products = new List<ProductDefinition>(builder.products);
        UnityPurchasing.Initialize(this, builder);
    }

    public static void BuyCurrency(CurrencyType currencyType, int amount)
    {
        IAPDefinition iap = DataStore.IAPData?.Iaps?.Find(i => CurrencyTypeConverter.FromString(i.CurrencyType) == currencyType && i.CurrencyAmount == amount);
        if (iap == null)
        {
            Debug.LogWarning($"IAP: no product gives {amount} {currencyType}");
            return;
        }

        BuyProductID(iap.ProductID);
    }

    public static void BuyProductID(string productId)
    {
        if (storeController == null)
        {
            Debug.LogWarning("IAP: the store is not initialized");
            return;
        }

        storeController.InitiatePurchase(productId);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogWarning("IAP: initialization failed: " + error);
    }

    // The backend checks the store's purchases and credits them to the account; the device shows what it credited
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Debug.Log("IAP: purchased " + e.purchasedProduct.definition.id);
        CloudScriptFunctions.CheckStorePurchases(results =>
        {
            foreach (var result in results)
            {
                FindObjectOfType<PlayFabManager>().AddVirtualCurrency(CurrencyTypeConverter.FromString(result.CurrencyType), result.CurrencyAmount);
            }
        }, () => { });
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log($"IAP: purchase of {product.definition.id} failed: {reason}");
    }
}
