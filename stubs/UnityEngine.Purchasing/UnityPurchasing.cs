// Stand-in for Unity IAP (UnityEngine.Purchasing): the billing service initializes with the products asked for and answers unpaid.

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IPurchasingModule { }
    public interface IExtensionProvider { }
    public interface IStoreController { }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
    }

    public static class UnityPurchasing
    {
        class Store : IStoreController, IExtensionProvider { }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store();
            listener.OnInitialized(store, store);
        }
    }
}
