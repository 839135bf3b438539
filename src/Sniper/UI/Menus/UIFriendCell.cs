/*
 * Displays one friend in a friend list: name, picture, and either a gift-send or gift-request
 * control, or a countdown while that action is on cooldown. Setup stores the friend, whether the
 * cell sends or asks for gifts, and which gift kind to show, then refreshes. The cell also
 * refreshes when the Facebook service reports a change to the same user Id. Cooldowns come from
 * App.FacebookGiftsManager, and Update ticks the countdown every frame. The public send and
 * request handlers validate first, call the manager, and on success show a count-based message and
 * refresh, so the cell can switch to the countdown.
 */
using System;

using TelneDor.Util;
using TelneDor.Core;

using TelneDor.Services.SocialNetworking;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIFriendCell : MonoBehaviour
    {
        [SerializeField]
        private RawImage picture;
        [SerializeField]
        private Text labelName;
        [SerializeField]
        private GameObject sentGiftGroup;
        [SerializeField]
        private GameObject requestGiftGroup;
        [SerializeField]
        private GameObject timeLeftGroup;
        [SerializeField]
        private Text labelTimeLeft;

        private IUser user;
        private UIFriendRequestType requestType;

        private UIFreiendRequestObjectType requestObjectType;

        /// <summary>
        /// MinValue means no cooldown; the value is recomputed on each UpdateButtonDisplay and read
        /// by the per-frame timer.
        /// </summary>
        private DateTime nextAvailableTime = DateTime.MinValue;

        private void OnEnable()
        {
            // Subscribed only while enabled, so a disabled cell does not react to user changes
            // until it is refreshed again.
            App.Facebook.UserChanged += OnUserChanged;
        }

        private void OnDisable()
        {
            if(App.IsVaild)
            {
                App.Facebook.UserChanged -= OnUserChanged;
            }
        }

        void Update()
        {
            UpdateTimerText();
        }

        private void OnUserChanged(IUser changedUser)
        {
            // Ignores events that arrive before Setup, events with no user, and changes to other
            // friends, matching on Id.
            if(user == null)
            {
                return;
            }

            if(changedUser == null)
            {
                return;
            }

            if(user.Id != changedUser.Id)
            {
                return;
            }

            UpdateUI();
        }

        public void Setup(IUser user, UIFriendRequestType requestType, UIFreiendRequestObjectType objectType = UIFreiendRequestObjectType.All)
        {
            this.user = user;
            this.requestType = requestType;
            this.requestObjectType = objectType;
            UpdateUI();
        }

        void UpdateUI()
        {           
            // Errors while filling in the cell are logged instead of thrown, so the caller and the
            // other cells carry on.
            try
            {
                if (user == null)
                {
                    return;
                }


                labelName.text = user.Name;
                picture.texture = user.Picture;
                UpdateButtonDisplay();
            }
            catch (Exception e)
            {
                Debug.LogError("Exception @friendcell updateUI :" + e.Message);
            }
        }

        void UpdateButtonDisplay()
        {
            nextAvailableTime = GetNextAvailableTime();

            // A cooldown counts only if the manager returns a real time still in the future; a
            // past time falls through to the action buttons.
            if (nextAvailableTime != DateTime.MinValue && nextAvailableTime > AppDateTime.UtcNow)
            {
                sentGiftGroup.SetActive(false);
                requestGiftGroup.SetActive(false);
                timeLeftGroup.SetActive(true);
                UpdateTimerText();
            }
            else
            {
                timeLeftGroup.SetActive(false);
                // Any requestType other than Sent or AskFor leaves both groups hidden.
                sentGiftGroup.SetActive(requestType == UIFriendRequestType.Sent);
                requestGiftGroup.SetActive(requestType == UIFriendRequestType.AskFor);

                if (requestType == UIFriendRequestType.Sent)
                {
                    // With a specific kind, only one icon child stays visible: index 0 for
                    // SoftCurrency, 1 for HardCurrency, 2 for Energy. With All, the children keep
                    // their current state. The group needs at least three children.
                    if (requestObjectType != UIFreiendRequestObjectType.All)
                    {
                        sentGiftGroup.transform.GetChild(0).gameObject.SetActiveFast(requestObjectType == UIFreiendRequestObjectType.SoftCurrency);
                        sentGiftGroup.transform.GetChild(1).gameObject.SetActiveFast(requestObjectType == UIFreiendRequestObjectType.HardCurrency);
                        sentGiftGroup.transform.GetChild(2).gameObject.SetActiveFast(requestObjectType == UIFreiendRequestObjectType.Energy);
                    }    
                }
                else if (requestType == UIFriendRequestType.AskFor)
                {
                    if (requestObjectType != UIFreiendRequestObjectType.All)
                    {
                        requestGiftGroup.transform.GetChild(0).gameObject.SetActiveFast(requestObjectType == UIFreiendRequestObjectType.SoftCurrency);
                        requestGiftGroup.transform.GetChild(1).gameObject.SetActiveFast(requestObjectType == UIFreiendRequestObjectType.HardCurrency);
                        requestGiftGroup.transform.GetChild(2).gameObject.SetActiveFast(requestObjectType == UIFreiendRequestObjectType.Energy);
                    }
                }
            }
        }

        void UpdateTimerText()
        {
            // Runs every frame from Update and once on entering the cooldown state; it does
            // nothing while the countdown group is hidden.
            if (timeLeftGroup.activeSelf)
            {
                if (nextAvailableTime != DateTime.MinValue)
                {
                    // For example, a next time 90 seconds ahead formats a 90-second span. At zero
                    // or less, the manager clears past entries and the cell redraws, which swaps
                    // back to buttons if no future time remains.
                    TimeSpan timeSpan = nextAvailableTime - AppDateTime.UtcNow;
                    if (timeSpan.TotalSeconds > 0)
                    {
                        labelTimeLeft.text = TimeUtils.FormatTimeSpan(timeSpan);
                    }
                    else
                    {
                        App.FacebookGiftsManager.ClearPastRequests();

                        UpdateUI();
                    }
                }
            }
        }

        private DateTime GetNextAvailableTime()
        {
            // AskFor cells read the request cooldown; every other type reads the gift cooldown.
            if (requestType == UIFriendRequestType.AskFor)
            {
                return App.FacebookGiftsManager.NextAvailableRequest(user.Id);
            }
            else
            {
                return App.FacebookGiftsManager.NextAvailableGift(user.Id);
            }
        }

        public void OnSendEnergy()
        {
            if(VerifySend())
            {
                App.FacebookGiftsManager.SendEnergy(user.Id, GiftSendSucceeded);
            }
        }
        public void OnSendHardcurrency()
        {
            if(VerifySend())
            {
                App.FacebookGiftsManager.SendDiamonds(user.Id, GiftSendSucceeded);
            }
        }

        public void OnSendSoftcurrency()
        {
            if(VerifySend())
            {
                App.FacebookGiftsManager.SendCoins(user.Id, GiftSendSucceeded);
            }
        }

        /// <summary>
        /// Shared by the three send handlers: shows a localized message and blocks the send when
        /// the cell has no user or the manager reports no gift available for this friend.
        /// </summary>
        private bool VerifySend()
        {
            if (user == null)
            {
                UIMessagePopup.ShowByKey("FriendMenuRequestUserNull");
                return false;
            }

            if (!App.FacebookGiftsManager.IsAvailableGift(user.Id))
            {
                UIMessagePopup.ShowByKey("FriendMenuGiftsOut");
                return false;
            }

            return true;
        }

        public void OnRequestEnergy()
        {
            if(VerifyRequest())
            {
                App.FacebookGiftsManager.RequestEnergy(user.Id, RequestSucceeded);
            }
        }


        public void OnRequestHardCurrency()
        {
            if(VerifyRequest())
            {
                App.FacebookGiftsManager.RequestDiamonds(user.Id, RequestSucceeded);
            }
        }


        public void OnRequestSoftCurrency()
        {
            if(VerifyRequest())
            {
                App.FacebookGiftsManager.RequestCoins(user.Id, RequestSucceeded);
            }
        }

        private bool VerifyRequest()
        {
            if (user == null)
            {
                UIMessagePopup.ShowByKey("FriendMenuRequestUserNull");
                return false;
            }

            // Requests use their own availability check and message key, separate from gifts.
            if (!App.FacebookGiftsManager.IsAvailableRequest(user.Id))
            {
                UIMessagePopup.ShowByKey("FriendMunuRequestOut");
                return false;
            }

            return true;
        }

        private void RequestSucceeded()
        {
            // Builds the success text plus either the remaining request count passed into a format
            // string or a limit-reached alert when none are left, then refreshes so a new cooldown
            // can show.
            String message = Localization.Get("FriendMenuRequestSuccess") + " ";  
            int available = App.FacebookGiftsManager.AvailableRequestsCount;
            message += available > 0 ? String.Format(Localization.Get("FriendsAvailableGiftsCount"), available): Localization.Get("FriendsSentRequestLimitReachedAlert");
            UIMessagePopup.Show(message);
            UpdateUI();
        }

        private void GiftSendSucceeded()
        {
            String message = Localization.Get("FriendMenuRequestSuccess")+ " ";
            // Same steps as RequestSucceeded, but reads the gift count and uses the gift limit
            // alert; the count format key is shared.
            int available = App.FacebookGiftsManager.AvailablesGiftCount;
            message += available > 0 ? String.Format(Localization.Get("FriendsAvailableGiftsCount"), available) : Localization.Get("FriendsSentGiftLimitReachedAlert");
            UIMessagePopup.Show(message);
            UpdateUI();
        }
    }
}
