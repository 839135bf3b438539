// Stand-in for Unity IAP's ProductCatalogItem: a product of the catalog that the store's items name as their IAP ids.
namespace UnityEngine.Purchasing
{
    public class ProductCatalogItem
    {
    }
}
