/*
 * Holds two best-sale entries set in the inspector, the Rmb item and the Gold item, and exposes
 * them read-only through a MonoBehaviour so other menus can fetch them from one scene object.
 */
using UnityEngine;

namespace Sniper.UI.Menus
{
    [System.Serializable]
    public class BestSaleData
    {
        [StorePackDataPicker]
        public string _uniqueID;
        public string _refUniqueID;
        public Sprite _sprite;
        public string _name;

        public BestSaleData(string uniqueId, string refUniqueId, Sprite sprite, string name)
        {
            _uniqueID = uniqueId;
            _refUniqueID = refUniqueId;
            _sprite = sprite;
            // Only this constructor passes name through Localization.Get; entries deserialized
            // from the inspector keep the raw _name as entered.
            _name = Localization.Get(name, true);
        }

    }

    [System.Serializable]
    public class UIPackagesConfig
    {
        public BestSaleData _bestSaleRmbItem;
        public BestSaleData _bestSaleGoldItem;
    }

    public class BestSaleGoodsManager : MonoBehaviour
    {
        [SerializeField]
        private UIPackagesConfig _config;

        public BestSaleData BestSaleRmbItem { get { return _config._bestSaleRmbItem; } }
        public BestSaleData BestSaleGoldItem { get { return _config._bestSaleGoldItem; } }
    }
}
