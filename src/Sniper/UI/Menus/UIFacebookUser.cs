/*
 * Shows the local Facebook user's picture and the network user's name, and refreshes both whenever
 * the Facebook user or session state changes while the component is enabled. Handlers are added in
 * OnEnable and removed in OnDisable.
 */
namespace Sniper.UI.Menus
{
    using TelneDor.Services.SocialNetworking;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// UI Facebook user控件
    /// </summary>
    public class UIFacebookUser : MonoBehaviour
    {
        [SerializeField]
        private RawImage _userAvatar;
        [SerializeField]
        private Text _userName;

        private void OnEnable()
        {
            App.Facebook.UserChanged += OnFacebookUserChanged;
            App.Facebook.SessionStateChanged += OnFacebookSessionChanged;
            // Refresh once here so the display is current before any event fires.
            UpdateUI();
        }

        private void OnDisable()
        {
            // App.IsVaild is checked before App.Facebook is touched to remove the handlers.
            if (App.IsVaild)
            {
                App.Facebook.UserChanged -= OnFacebookUserChanged;
                App.Facebook.SessionStateChanged -= OnFacebookSessionChanged;
            }
        }

        private void OnFacebookUserChanged(IUser user)
        {
            UpdateUI();
        }

        private void OnFacebookSessionChanged()
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            // The avatar changes only when logged in with a local user, so otherwise the previous
            // texture stays.
            if (App.Facebook.IsLoggedIn && App.Facebook.LocalUser != null)
            {
                _userAvatar.texture = App.Facebook.LocalUser.Picture;
            }

            // The name comes from App.NetworkUser, not Facebook, and is set on every refresh.
            _userName.text = App.NetworkUser.UserName;
        }
    }
}
