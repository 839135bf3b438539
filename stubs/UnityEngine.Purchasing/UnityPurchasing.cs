// Stand-in for Unity IAP (UnityEngine.Purchasing): the billing service initializes with the products asked for and answers unpaid.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Empty in this stub, unlike Unity IAP, which names reasons such as PurchasingUnavailable and
    /// NoProductsAvailable; initialization never fails here.
    /// </summary>
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { ProductUnavailable = 2, PaymentDeclined = 5 }
    public enum PurchaseProcessingResult { Complete }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class Product
    {
        internal Product() { }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs() { }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly HashSet<string> Products = new HashSet<string>();

        /// <summary>
        /// Both modules are ignored here, while in Unity IAP they choose the store that the builder
        /// configures.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Products.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool _paying;

        class Store : IStoreController, IExtensionProvider
        {
            internal IStoreListener Listener;
            internal HashSet<string> Products;

            /// <summary>An unknown product is unavailable; a known one is declined unless a test has set the billing to pay.</summary>
            public void InitiatePurchase(string productId)
            {
                var product = new Product();
                if (!Products.Contains(productId))
                    Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (_paying)
                    Listener.ProcessPurchase(new PurchaseEventArgs());
                else
                    Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        /// <summary>
        /// OnInitialized runs at once, before Initialize returns, unlike Unity IAP, which answers
        /// later, once the store has fetched the products.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { Listener = listener, Products = builder.Products };
            listener.OnInitialized(store, store);
        }

        /// <summary>The player pays for the purchases asked from now on, as in the platform's own dialog (a test's own call).</summary>
        public static void PayPurchases()
        {
            _paying = true;
        }

        internal static void Reset()
        {
            _paying = false;
        }
    }
}
