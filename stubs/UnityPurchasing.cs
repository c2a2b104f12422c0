// Stand-in for Unity IAP (billing): the builder, the product catalog read from
// Resources/IAPProductCatalog.json beside the program, and a store holding the catalog's products and
// prices. The store answers unpaid: a purchase fails and no product has a receipt, unless a test's own
// call sets approvesPurchases; then ProcessPurchase gets a receipt with a Payload.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        NonConsumable
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);

        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class IDs
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, string store) => byStore[store] = id;
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs = null)
        {
            // Takes the first store ID given, whatever the store, in this stub, unlike Unity IAP,
            // which uses the ID registered for the store in use.
            products.Add(new ProductDefinition { id = id, storeSpecificId = storeIDs?.byStore.Values.FirstOrDefault() ?? id, type = type });
            return this;
        }
    }

    public class StoreID
    {
        public string store;
        public string id;
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public string price;
        public List<StoreID> storeIDs = new List<StoreID>();

        public ICollection<StoreID> allStoreIDs => storeIDs;
    }

    public class ProductCatalog
    {
        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allValidProducts => products;

        public static ProductCatalog LoadDefaultCatalog()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json");
            return File.Exists(path) ? JsonUtility.FromJson<ProductCatalog>(File.ReadAllText(path)) : new ProductCatalog();
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedPriceString;
    }

    public class Product
    {
        public ProductDefinition definition;
        public ProductMetadata metadata;
        public string receipt;

        /// <summary>
        /// Always true in this stub, unlike Unity IAP, where it depends on the store's answer for
        /// the product.
        /// </summary>
        public bool availableToPurchase => true;

        public bool hasReceipt => receipt != null;
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class UnifiedReceipt
    {
        public string Payload;
    }

    public class UnityChannelPurchaseReceipt
    {
        public string productId;
    }

    public static class UnityPurchasing
    {
        /// <summary>Test switch: the store approves the next purchases.</summary>
        public static bool approvesPurchases;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            List<ProductCatalogItem> catalog = ProductCatalog.LoadDefaultCatalog().products;
            foreach (ProductDefinition definition in builder.products)
            {
                string price = catalog.FirstOrDefault(item => item.id == definition.id)?.price;
                // The price comes from the catalog file's price field and is null when the ID is
                // not in the catalog, unlike Unity IAP, which gets the localized price from the
                // store.
                store.products.all.Add(new Product { definition = definition, metadata = new ProductMetadata { localizedPriceString = price } });
            }

            Debug.Log("[iap] initialised: " + string.Join(", ", store.products.all.Select(p => p.definition.id + " " + p.metadata.localizedPriceString)));
            // Calls OnInitialized at once and never OnInitializeFailed in this stub, unlike Unity
            // IAP, which answers asynchronously once the store replies.
            listener.OnInitialized(store, store);
        }

        private sealed class Store : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener listener;

            public Store(IStoreListener listener)
            {
                this.listener = listener;
            }

            public ProductCollection products { get; } = new ProductCollection();

            public void InitiatePurchase(Product product)
            {
                if (!approvesPurchases)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                string payload = "{\\\"productId\\\":\\\"" + product.definition.id + "\\\"}";
                product.receipt = "{\"Payload\":\"" + payload + "\"}";
                listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            }

            /// <summary>No store extension exists here.</summary>
            public T GetExtension<T>() where T : IStoreExtension => default;
        }
    }
}
