using Sniper.UI.Menus.Buy;
using Store;
using UnityEngine;

namespace Sniper.UI.Menus
{
    /// <summary>
    /// The shop's card of a pack; its buy panel buys the pack.
    /// </summary>
    public class UIStoreItemPack : MonoBehaviour
    {
        [SerializeField]
        private StoreItemPackData _data;
        [SerializeField]
        private UIBuyPanel _buyPanel;

        public StoreItemPackData Data
        {
            get { return _data; }
        }

        private void Awake()
        {
            _buyPanel.Set(_data, null, 1, UIBuyPanel.Options.All);
        }
    }
}
