/*
 * Shows a Facebook connect button only while the player is not logged in and the Facebook service
 * is initialized and enabled, and grants a one-time reward of 10 hard currency once a login is
 * seen. Awake and the session-state event both lead into UpdateUI, which also runs the grant. So
 * the reward is paid whether the login came from this button or from somewhere else.
 */
using Sniper;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIFacebookButton : MonoBehaviour
    {
        [SerializeField]
        private Button _facebookButton;
        [SerializeField]
        private GameObject _reward;
        [SerializeField]
        private Transform _connectPosition;
        [SerializeField]
        private UIGiftConfirmationPopup _giftPopup;

        private void Awake()
        {
            App.Facebook.SessionStateChanged += OnFacebookSessionChanged;

            // Falls back to a Button on the same GameObject when none is assigned; every later use
            // of the button assumes one exists.
            if (_facebookButton == null)
            {
                _facebookButton = GetComponent<Button>();
            }

            _facebookButton.onClick.AddListener(OnButtonClicked);

            UpdateUI();
        }

        private void OnDestroy()
        {
            // Unsubscribes from the Facebook service only when App.IsVaild is true, but removes
            // the button listener in every case.
            if(App.IsVaild)
            {
                App.Facebook.SessionStateChanged -= OnFacebookSessionChanged;
            }
            
            _facebookButton.onClick.RemoveListener(OnButtonClicked);

        }

        private void OnFacebookSessionChanged()
        {
            UpdateUI();
        }


        private void OnButtonClicked()
        {
            App.Facebook.Login((bool success) =>
            {
                // Refreshes on both outcomes; after a successful login, UpdateUI sees the
                // logged-in state and runs the gem grant.
                UpdateUI();

                if (success)
                {
                    UIMessagePopup.Show("Login Succeeded!");

                    Debug.Log("Facebook Login: connected");
                }
            });
        }

        private void UpdateUI()
        {
            // This check runs before the grant below, so on the refresh that pays the gems the
            // reward marker stays visible until the next UpdateUI call.
            if(_reward && _connectPosition && App.User.HasReceivedFacebookGems)
            {
                _reward.SetActive(false);
                _connectPosition.localPosition = new Vector3(_connectPosition.localPosition.x, 0, 0);
            }

            if(Facebook.Unity.FB.IsLoggedIn)
            {
                GiveGems();
            }

            _facebookButton.gameObject.SetActive(!Facebook.Unity.FB.IsLoggedIn && Facebook.Unity.FB.IsInitialized && App.Facebook.IsEnabled);
        }

        private void GiveGems()
        {
            // The stored flag makes the grant one-time; it is set and the game saved before the
            // popup appears, and the popup gets the same 10 in its second field.
            if(!App.User.HasReceivedFacebookGems)
            {
                App.User.HardCurrency += 10;
                App.User.HasReceivedFacebookGems = true;
                SniperAnalystics.CurrencyVariation("Hard", "FacebookLogin", 10, App.User.HardCurrency);
                App.SaveGame();

                _giftPopup.Show(new RewardsData.Info(0, 10, 0 ,0), null);
            }
        }
    }
}
