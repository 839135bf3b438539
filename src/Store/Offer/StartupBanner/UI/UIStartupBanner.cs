/*
 * Base component for startup banners. Subclasses supply Type and Parameters. The base shows the
 * object, replays its tween animations and reports show, accept and decline to App.StartupBanners.
 */
using TelneDor.Services.Analystics;
using System.Collections.Generic;
using UnityEngine;

namespace Store.Offer.StartupBanner.UI
{
    public abstract class UIStartupBanner : MonoBehaviour
    {
        [SerializeField]
        protected UIStartupBannerPopup _parentPopup;

        [SerializeField]
        protected int _version;
        public abstract StartupBannerType Type { get; }

        public virtual int Version { get { return _version; } }

        /// <summary>
        /// True unless a subclass overrides it.
        /// </summary>
        public virtual bool CanShow { get { return true; } }
        public virtual void Show()
        {
            gameObject.SetActive(true);
            var tweenAnimations = GetComponents<DG.Tweening.DOTweenAnimation>();
            for (int i = 0; i < tweenAnimations.Length; i++)
            {
                // Rewinding before playing forward restarts each animation from its beginning on
                // every show.
                tweenAnimations[i].DORewind();
                tweenAnimations[i].DOPlayForward();
            }
            App.StartupBanners.BannerShown(Type, Parameters);
        }
        public virtual void OnAccept()
        {
            App.StartupBanners.AcceptBanner(Type, Parameters);
        }

        public virtual void OnDecline()
        {
            App.StartupBanners.DeclineBanner(Type, Parameters);
            // Decline reports before closing the parent popup with false; OnAccept does not
            // dismiss it here.
            _parentPopup.Dismiss(false);
        }

        public abstract Dictionary<string, object> Parameters { get; }
    }
}
