/*
 * Weapon variant of the thank-you popup: it also plays a 3D animation of the given weapon and,
 * when gotoHub is true (the default), switches to the hub screen once the popup is deactivated.
 */
namespace Sniper.UI.Menus
{
    using Facebook.Unity;
    using TelneDor;
    using TelneDor.Menu;
    using TelneDor.Network;
    using TelneDor.Util;
    using Sniper.UI.Menus.Arsenal;
    using System;
    using UnityEngine;

    public class UIBuyWeaponThanks : UIBuyThanks
    {
        [SerializeField]
        private UIControl _control;
        [SerializeField]
        private UIScreen _hub;
        [SerializeField]
        private UIArsenal _arsenal;
        private bool _goToHub;
        [SerializeField]
        private Weapon3DView _3dView;

        public void Show(WeaponDatas.WeaponData weaponData, string title, string note = null, bool gotoHub = true, System.Action dissmissed = null)
        {
            _3dView.ShowWeaponAnimation(weaponData);
            _goToHub = gotoHub;
            base.Show(title, note, dissmissed);
        }

        protected override void OnDisable()
        {
            // base.OnDisable runs first, so the caller's dismissed callback fires before the hub
            // screen is shown. The hub switch is skipped when the App singleton is invalid or no
            // control is assigned.
            base.OnDisable();
            if (!TelneDor.Core.Singleton<App>.IsVaild)
            {
                return;
            }
            if (_goToHub && _control)
            {
                _control.ShowScreen(_hub);
            }
        }
    }
}
