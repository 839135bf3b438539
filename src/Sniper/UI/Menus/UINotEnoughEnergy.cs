/*
 * Popup shown when the player lacks energy, offering three ways out: ask friends for energy, watch
 * a rewarded video for one energy, or cancel. ShowNotEnoughEnergy raises a flag that
 * ShouldAutoStartMission reports only while the popup is active in the hierarchy. The video
 * button's clickability and opacity follow whether an ad can currently be shown, and they are
 * refreshed on enable and after each watched video.
 */
using UnityEngine;
using Sniper.UI.Menus;
using UnityEngine.UI;
using TelneDor.Util;

namespace Sniper.UI.Menus
{
    public class UINotEnoughEnergy : TelneDor.Menu.UIPopupWindow
    {
        [SerializeField]
        private UIControl _menu;
        [SerializeField]
        private UIScreen _friendMenuScreen;
        [SerializeField]
        private UIFriendsMenu _uiFriendMenu;
        [SerializeField]
        private Button _hardCurrencyWatchVideoButton;
        [SerializeField]
        private UIGiftConfirmationPopup _giftPopup;

        /// <summary>
        /// Set by ShowNotEnoughEnergy and not cleared in this class; it is read through
        /// ShouldAutoStartMission, which also requires the popup to be active.
        /// </summary>
        protected bool _shouldAutoStartMission;

        public bool ShouldAutoStartMission
        {
            get { return gameObject.activeInHierarchy && _shouldAutoStartMission; }
        }

        public void ShowNotEnoughEnergy()
        {
            _shouldAutoStartMission = true;
            Show();
        }

        public void AskForEnergy()
        {
            // The friend request is prepared before the popup closes, and only then does the menu
            // switch to the friends screen.
            _uiFriendMenu.AskForFriend(UIFriendRequestType.AskFor, UIFreiendRequestObjectType.Energy);
            Dismiss();
            _menu.ShowScreen(_friendMenuScreen);
        }

        public void OnCancel()
        {
            App.MenuMusic.PlayBackButtonClip();
            Dismiss();
        }

        public void WatchVideo()
        {
            App.Ads.ShowIncentivizedVideo(Ads.Video.VideoLocation.NotEnoughEnergy, (watched) =>
                {
                    if (watched)
                    {
                        // The button is disabled before the reward is granted and re-enabled below
                        // only if another video is available.
                        _hardCurrencyWatchVideoButton.GetComponentInChildren<Button>().interactable = false;
                        App.User.Energy++;
                        _giftPopup.Show(new RewardsData.Info(0, 0, 1, 0), null);
                        _hardCurrencyWatchVideoButton.GetComponentInChildren<Button>().interactable = App.Ads.CanShowIncentivizedVideo;
                        // Faded to 30% opacity when no video can be shown, fully opaque otherwise.
                        _hardCurrencyWatchVideoButton.GetComponent<CanvasGroup>().alpha = App.Ads.CanShowIncentivizedVideo ? 1 : 0.3f;
                        App.Ads.OnWatchedVideo();
                    }
                });
        }

        void OnEnable()
        {
            if (_hardCurrencyWatchVideoButton)
            {
                _hardCurrencyWatchVideoButton.GetComponentInChildren<Button>().interactable = App.Ads.CanShowIncentivizedVideo;
                _hardCurrencyWatchVideoButton.GetComponent<CanvasGroup>().alpha = App.Ads.CanShowIncentivizedVideo ? 1 : 0.3f;
            }
        }
    }
}
