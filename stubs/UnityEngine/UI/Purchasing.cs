// Stand-in for Unity IAP (UnityEngine.Purchasing): not Unity, only what the game's scripts call. The billing stand-in answers unpaid: a purchase fails (PaymentDeclined) unless a test sets StandardPurchasingModule.TestPurchasesSucceed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }
    public enum PayoutType { Currency }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { NoProductsAvailable }
    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    // Per-store product ids; the stand-in store sells every product under its own id.
    public class IDs { }

    public class PayoutDefinition
    {
        public PayoutDefinition(PayoutType type, string subtype, double quantity) => this.subtype = subtype;
        public string subtype { get; }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type, PayoutDefinition payout = null)
        {
            this.id = id; this.payout = payout;
        }
        public string id { get; }
        public PayoutDefinition payout { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;
        public ProductDefinition definition { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) => purchasedProduct = product;
        public Product purchasedProduct { get; }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        // Test hook: nothing in the game or the Launcher sets it.
        public static bool TestPurchasesSucceed;
        // The store's record of paid purchases (product ids) that the title's server has not checked yet: the backend stand-in takes them.
        public static readonly List<string> UncheckedPurchases = new List<string>();
        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();
        public HashSet<ProductDefinition> products { get; } = new HashSet<ProductDefinition>();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null, PayoutDefinition payout = null)
        {
            products.RemoveWhere(p => p.id == id);
            products.Add(new ProductDefinition(id, type, payout));
            return this;
        }
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public static class UnityPurchasing
    {
        // Answers on a later frame, as the store does: every configured product is listed and available.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.ToList();
            NextFrame.Post(() =>
            {
                if (products.Count == 0)
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else
                {
                    var store = new Store(listener, products);
                    listener.OnInitialized(store, store);
                }
            });
        }

        class Store : IStoreController, IExtensionProvider
        {
            readonly IStoreListener listener;
            readonly List<ProductDefinition> products;
            public Store(IStoreListener listener, List<ProductDefinition> products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(string productId)
            {
                var known = products.Find(d => d.id == productId);
                var product = new Product(known ?? new ProductDefinition(productId, ProductType.Consumable));
                NextFrame.Post(() =>
                {
                    if (known == null)
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    else if (!StandardPurchasingModule.TestPurchasesSucceed)
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    else
                    {
                        StandardPurchasingModule.UncheckedPurchases.Add(productId);
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                });
            }
        }
    }
}
