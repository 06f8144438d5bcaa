// Stand-in for the store's billing plug-in (not the plug-in): it answers unpaid. Every purchase
// fails and nothing is restored, unless a test's own call to ApproveNextPurchaseForTest says otherwise.
// It has no price list; a test may give one with SetPriceForTest.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, UserCancelled, Unknown }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IGooglePlayStoreExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();
        /// <summary>
        /// The module is ignored here; Unity IAP's builder takes its store setup from it.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new Product { definition = new ProductDefinition { id = id, type = type }, metadata = new ProductMetadata() });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        /// <summary>The store here has no price list: empty until a test sets one.</summary>
        public string localizedPriceString = string.Empty;
        public decimal localizedPrice;
        public string isoCurrencyCode = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public string receipt;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public static class UnityPurchasing
    {
        internal static bool ApproveNextPurchase;

        /// <summary>Only a test calls this: the next purchase is approved, as if paid.</summary>
        public static void ApproveNextPurchaseForTest() { ApproveNextPurchase = true; }

        static Store sStore;

        /// <summary>Only a test calls this: the store lists a price for the product.</summary>
        public static void SetPriceForTest(string productId, string localizedPrice)
        {
            sStore.products.WithID(productId).metadata.localizedPriceString = localizedPrice;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = sStore = new Store { listener = listener };
            store.products.all.AddRange(builder.products);
            // OnInitialized runs before Initialize returns here; Unity IAP calls it later, once
            // the store has answered.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IGooglePlayStoreExtensions
        {
            internal IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(string productId)
            {
                Product product = products.WithID(productId);
                bool approved = ApproveNextPurchase && product != null;
                ApproveNextPurchase = false;
                if (!approved)
                {
                    Console.WriteLine("[Store] purchase of " + productId + " not paid");
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    return;
                }
                string order = Guid.NewGuid().ToString("N");
                // Payload holds orderId and productId directly here; a real Google Play receipt's
                // Payload wraps the purchase in json and signature fields.
                product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + order + "\",\"Payload\":\"{\\\"orderId\\\":\\\"" + order + "\\\",\\\"productId\\\":\\\"" + productId + "\\\"}\"}";
                // The returned result is ignored here; Unity IAP keeps a Pending purchase and
                // delivers it again until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            public T GetExtension<T>() { return (T)(object)this; }

            public void RestoreTransactions(Action<bool> callback) { callback(false); }
        }
    }
}
