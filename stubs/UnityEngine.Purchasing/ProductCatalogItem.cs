// Stand-in for Unity IAP's ProductCatalogItem: a product of the catalog that the store's items name as their IAP ids.
namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
    }
}
