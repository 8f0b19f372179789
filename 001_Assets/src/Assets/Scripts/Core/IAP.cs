using System;
using System.Collections.Generic;
using NGCore.Data;
using NGCore.IAP;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAP : MonoBehaviour, IStoreListener
{
    private static IStoreController storeController;
    private static Action<bool> onPurchaseDone;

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

    public static void BuyCurrency(CurrencyType currencyType, int amount, Action<bool> onDone = null)
    {
        IAPDefinition iap = DataStore.IAPData?.Iaps?.Find(i => CurrencyTypeConverter.FromString(i.CurrencyType) == currencyType && i.CurrencyAmount == amount);
        if (iap == null)
        {
            Debug.LogWarning($"IAP: no product gives {amount} {currencyType}");
            onDone?.Invoke(false);
            return;
        }

        BuyProductID(iap.ProductID, onDone);
    }

    public static void BuyProductID(string productId, Action<bool> onDone = null)
    {
        if (storeController == null)
        {
            Debug.LogWarning("IAP: the store is not initialized");
            onDone?.Invoke(false);
            return;
        }

        onPurchaseDone = onDone;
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

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string productId = e.purchasedProduct.definition.id;
        IAPDefinition iap = DataStore.IAPData.Iaps.Find(i => i.ProductID == productId);
        if (iap != null)
        {
            FindObjectOfType<PlayFabManager>().AddVirtualCurrency(CurrencyTypeConverter.FromString(iap.CurrencyType), iap.CurrencyAmount);
        }

        Debug.Log("IAP: purchased " + productId);
        Finish(true);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log($"IAP: purchase of {product.definition.id} failed: {reason}");
        Finish(false);
    }

    private static void Finish(bool paid)
    {
        Action<bool> done = onPurchaseDone;
        onPurchaseDone = null;
        done?.Invoke(paid);
    }
}
