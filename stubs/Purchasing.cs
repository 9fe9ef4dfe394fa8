// Stand-in for the Unity IAP plug-in (UnityEngine.Purchasing), the app store's billing. It answers
// Initialize with the builder's products; a price is empty until a test's own call sets it; every
// purchase answers unpaid (OnPurchaseFailed) unless a test's own call approves purchases; restoring
// restores nothing.
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }


    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        internal string _id;
        public decimal localizedPrice { get { return UnityPurchasing.Price(_id); } }
        public string localizedTitle { get { return _id; } }
        public string localizedPriceString { get { return localizedPrice > 0 ? localizedPrice.ToString("0.00") + " $" : string.Empty; } }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        /// <summary>
        /// Always true in this stub; in Unity IAP the value comes from the store.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> _all = new List<Product>();
        public Product WithID(string id) { return _all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> _products = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            _products.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Set only by a test's own call: purchases are paid, else every one is declined.</summary>
        public static bool TestApprovesPurchases;
        static readonly Dictionary<string, decimal> _prices = new Dictionary<string, decimal>();

        /// <summary>A test's own call: the store's price for a product.</summary>
        public static void TestSetPrice(string id, decimal price) { _prices[id] = price; }

        internal static decimal Price(string id) { return _prices.TryGetValue(id, out decimal price) ? price : 0m; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { _listener = listener };
            foreach (string id in builder._products)
                store._products._all.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id }, metadata = new ProductMetadata { _id = id } });
            Host.Later(() => listener.OnInitialized(store, store));
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            internal IStoreListener _listener;
            internal readonly ProductCollection _products = new ProductCollection();

            public ProductCollection products { get { return _products; } }

            public void InitiatePurchase(Product product)
            {
                Host.Later(() =>
                {
                    if (!TestApprovesPurchases)
                    {
                        Host.Report("purchase: " + product.definition.id + " declined");
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                        return;
                    }
                    Host.Report("purchase: " + product.definition.id + " paid");
                    product.transactionID = Guid.NewGuid().ToString();
                    _listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                });
            }

            public T GetExtension<T>() { return (T)(object)this; }

            /// <summary>
            /// The callback runs at once, on the caller's stack. Unity IAP answers later, and it
            /// hands each restored purchase to ProcessPurchase first.
            /// </summary>
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
        }
    }
}
