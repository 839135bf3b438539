/*
 * Purchase-thanks popup that reveals bought mods as cards in a 3D gatcha view. Init must be called
 * with the awarded items before Show, which wraps each item in a card. When the view reports
 * completion, the store's owned-mods UI is refreshed and the popup dismisses itself.
 */
using UnityEngine;
using System.Collections.Generic;

using Sniper;
using Sniper.UI.Menus;
using Gatch;

namespace Player.Mod.UI
{
    public class UIModBuyThanksPopup : UIBuyThanks
    {
        [SerializeField]
        Gatch3DView _gatch3DView;

        [SerializeField]
        UIModStore _modStore;

        List<ModItem> _awardItems;

        protected override void Awake()
        {
            base.Awake();

            if (_gatch3DView != null)
            {
                _gatch3DView.OnGatchViewComplete += OnGatchViewComplete;
            }
        }

        /// <summary>
        /// Removes the handler added in Awake, so the view stops calling into a destroyed popup.
        /// </summary>
        void OnDestroy()
        {
            if (_gatch3DView != null)
            {
                _gatch3DView.OnGatchViewComplete -= OnGatchViewComplete;
            }
        }

        void OnGatchViewComplete(List<GatchCardItem> cards)
        {
            _modStore.MustUpdateOwnedModsUI();

            base.Dismiss();
        }

        public void Init(List<ModItem> mods)
        {
            _awardItems = mods;
        }

        public override void Show()
        {
            base.Show();

            List<GatchCardItem> cardList = new List<GatchCardItem>();
            for (int i = 0; i < _awardItems.Count; ++i)
            {
                cardList.Add(new GatchModCardItem(_awardItems[i]));
            }

            _gatch3DView.Show(cardList);
        }
    }
}
