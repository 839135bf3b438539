/*
 * Lists gift and request mails as pooled cells, opens a detail popup for a clicked mail, and
 * handles collecting gifts and answering requests one at a time or all at once. UpdateUI rebuilds
 * the list from the gifts followed by the requests, capped at 20 cells, and it runs again after
 * every collect or send and whenever the gifts manager reports updated requests. Collecting claims
 * each gift, sums the rewards into one payout shown in a feedback popup, and sends the same gift
 * type back to the sender while a gift is still available. Send and collect actions save the game
 * afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using TelneDor.Services.SocialNetworking;
using TelneDor.Util;
using Object = UnityEngine.Object;
using TelneDor.Core;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    public class UIMailWindow : TelneDor.Menu.UIWindow
    {
        [SerializeField]
        private GameObject mailInfoGroup;
        [SerializeField]
        private GameObject emptyInfoGroup;
        [SerializeField]
        private RectTransform grid;
        [SerializeField]
        private GameObject buttonSendAll;
        [SerializeField]
        private GameObject buttonCollectAll;
        [SerializeField]
        private GameObject mailCellPrefab;
        [SerializeField]
        private UIMailItemPopup mailPopup;
        [SerializeField]
        private UIGiftConfirmationPopup feedBackPopup;
        [SerializeField]
        private UIScrollToMiddle rectCenter;
        [SerializeField]
        private GameObject _noReadPanel;

        /// <summary>
        /// Changing the mail type re-runs UpdateUI only when the value differs.
        /// </summary>
        private UIMailType selectMailType;
        /// <summary>
        /// Rebuilt on every UpdateUI so OnCellClicked can clear the highlight on each visible cell.
        /// </summary>
        private List<UIMailCell> _mailCellLsit = new List<UIMailCell>();

        protected UIMailType SelectedMailType
        {
            get
            {
                return selectMailType;
            }
            set
            {
                if (this.selectMailType != value)
                {
                    this.selectMailType = value;
                    UpdateUI();
                }
            }
        }

        protected override void Awake()
        {
            base.Awake();


        }

        /// <summary>
        /// The update subscription lives only while the window is enabled; OnDisable removes it.
        /// </summary>
        private void OnEnable()
        {
            App.FacebookGiftsManager.RequestsUpdated += OnGiftRequestUpdated;
        }

        /// <summary>
        /// The list is refreshed each time the window is shown, after the base class's late-enable
        /// handling.
        /// </summary>
        protected override void OnLateEnable()
        {
            base.OnLateEnable();
            this.UpdateUI();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (Singleton<App>.IsVaild)
            {
                App.FacebookGiftsManager.RequestsUpdated -= OnGiftRequestUpdated;
            }
        }

        private void OnGiftRequestUpdated()
        {
            UpdateUI();
        }

        void UpdateUI()
        {
            // Each refresh hides any open mail popup and shows the panel used when no mail is
            // open.
            _noReadPanel.gameObject.SetActive(true);
            Utils.SetActiveFast(mailPopup.gameObject, false);
            // Gifts come first and requests are appended after them, so when the list is capped,
            // gifts take the first cells.
            List<Request> mails = App.FacebookGiftsManager.Gifts;
            mails.AddRange(App.FacebookGiftsManager.Requests);
            _mailCellLsit.Clear();
            Utils.SetActiveFast(mailInfoGroup, mails != null && mails.Count > 0);
            Utils.SetActiveFast(emptyInfoGroup, mails == null || mails.Count == 0);

            if (mails != null && mails.Count > 0)
            {
                // The pool grows or shrinks to the capped total. For example, with 12 child cells
                // and 5 mails, count is −7, and children 5 to 11 are deactivated. With 3 children
                // and 30 mails, 17 new cells are instantiated, giving 20.
                int totalcount = mails.Count > 20 ? 20 : mails.Count;
                var count = totalcount -
                            grid.childCount;
                if (count > 0)
                {
                    for (var i = 0; i < count; i++)
                    {
                        var rt = Object.Instantiate(mailCellPrefab).GetComponent<RectTransform>();
                        rt.SetParent(grid);
                        // Resets the new cell's local transform, so the instance sits aligned
                        // inside the grid.
                        Utils.ResetLocal(rt);
                    }
                }
                else if (count < 0)
                {
                    for (var i = grid.childCount + count; i < grid.childCount; i++)
                    {
                        grid.GetChild(i).gameObject.SetActive(false);
                    }
                }

                // Cells are matched to mails by child index, so the first totalcount children show
                // the first totalcount mails.
                for (var i = 0; i < totalcount; i++)
                {
                    var cell = grid.GetChild(i).GetComponent<UIMailCell>();
                    _mailCellLsit.Add(cell);
                    cell.Setup(mails[i], selectMailType, OnCellClicked);
                    cell.ShowClickOn(false);
                }
                // Re-centres the scroll view after the cell set has changed.
                rectCenter.ResetChildPos();
            }

            // Button All
            Utils.SetActiveFast(buttonCollectAll, App.FacebookGiftsManager.GiftCount > 0);
            Utils.SetActiveFast(buttonSendAll, App.FacebookGiftsManager.RequestCount > 0);
        }

        private void OnCellClicked(Request request, GameObject cell)
        {
            // The popup button reads send for ask-for requests and collect for gifts. Every cell
            // highlight is cleared before the clicked cell's object is turned on, so only one
            // stays highlighted.
            if (request != null && mailPopup != null && _noReadPanel != null)
            {
                mailPopup.Show(request, request.IsAskfor ? Localization.Get("MailItemPopupSendButton") : Localization.Get("MailItemPopupCollectButton"), OnMailButtonClicked);
                _noReadPanel.gameObject.SetActive(false);
                for (int i = 0; i < _mailCellLsit.Count; i++)
                {
                    _mailCellLsit[i].ShowClickOn(false);
                }
                Utils.SetActiveFast(cell, true);
            }
        }

        /// <summary>
        /// Ask-for requests are answered by sending a gift back, then the list is refreshed and
        /// saved. Gifts are collected through the same path as Collect All, as a one-item list.
        /// </summary>
        private void OnMailButtonClicked(object clicked)
        {
            var request = clicked as Request;
            if (request != null)
            {
                if (request.IsAskfor)
                {
                    Send(request);
                    UpdateUI();
                    Framework.AppBase<App>.SaveGame();
                }
                else
                {
                    CollectRequest(new List<Request>() { request });
                }
            }
        }

        public void OnCollectAll()
        {
            List<Request> requests = App.FacebookGiftsManager.Gifts;
            CollectRequest(requests);
        }
        /// <summary>
        /// Each request's gift is claimed and its amount added to a single reward info by type;
        /// gift types other than energy, hard currency and soft currency add nothing. When no gift
        /// can be returned to that sender, a message is shown and the return is skipped, but the
        /// claimed amount stays in the total. The summed reward is applied once after the loop,
        /// then shown and saved.
        /// </summary>
        private void CollectRequest(List<Request> requests)
        {
            RewardsData.Info info = new RewardsData.Info();

            for (var i = 0; i < requests.Count; i++)
            {
                Gift gift = App.FacebookGiftsManager.ClaimGift(requests[i].fromId);

                switch (gift.GiftType)
                {
                    case GiftType.Energy: info.Energy += gift.Count; break;
                    case GiftType.HardCurrency: info.HardCurrency += gift.Count; break;
                    case GiftType.SoftCurrency: info.SoftCurrency += gift.Count; break;
                }

                if (!App.FacebookGiftsManager.IsAvailableGift(requests[i].fromId))
                {
                    UIMessagePopup.ShowByKey("FriendMenuGiftsOut");
                    continue;
                }
                // The gift sent back to the sender is the same type as the gift just claimed.
                switch (gift.GiftType)
                {
                    case GiftType.Energy: App.FacebookGiftsManager.SendEnergy(requests[i].fromId, SendCallback); break;
                    case GiftType.HardCurrency: App.FacebookGiftsManager.SendDiamonds(requests[i].fromId, SendCallback); break;
                    case GiftType.SoftCurrency: App.FacebookGiftsManager.SendCoins(requests[i].fromId, SendCallback); break;
                }
            }
            UpdateUI();


            App.User.ApplyReward(info, true);
            feedBackPopup.Show(info, null);
            Framework.AppBase<App>.SaveGame();
        }

        /// <summary>
        /// The message reports success and either how many gifts can still be sent or that the send
        /// limit is reached.
        /// </summary>
        public void SendCallback()
        {
            string messageText = Localization.Get("FriendMenuRequestSuccess") + " ";
            int count = App.FacebookGiftsManager.AvailablesGiftCount;
            messageText += count > 0 ? string.Format(Localization.Get("FriendsAvailableGiftsCount"), count)
                                          : Localization.Get("FriendsSentGiftLimitReachedAlert");
            UIMessagePopup.Show(messageText);
        }
        /// <summary>
        /// The list is refreshed and the game saved once, after every request has been sent, rather
        /// than after each one.
        /// </summary>
        public void OnSendAll()
        {
            List<Request> requests = App.FacebookGiftsManager.Requests;
            for (var i = 0; i < requests.Count; i++)
            {
                Send(requests[i]);
            }
            UpdateUI();
            Framework.AppBase<App>.SaveGame();
        }

        /// <summary>
        /// The request type picks what is sent. Each send completes through OnSendGiftSucceeded,
        /// and when no gift can be sent to that user, only a message is shown.
        /// </summary>
        public void Send(Request request)
        {
            if (request != null)
            {
                if (App.FacebookGiftsManager.IsAvailableGift(request.fromId))
                {
                    switch (request.requesType)
                    {
                        case RequestType.SendCoins:
                            {
                                App.FacebookGiftsManager.SendCoins(request.fromId, OnSendGiftSucceeded);
                                break;
                            }
                        case RequestType.SendDiamond:
                            {
                                App.FacebookGiftsManager.SendDiamonds(request.fromId, OnSendGiftSucceeded);
                                break;
                            }
                        case RequestType.SendEnergy:
                            {
                                App.FacebookGiftsManager.SendEnergy(request.fromId, OnSendGiftSucceeded);
                                break;
                            }
                    }
                }
                else
                {
                    UIMessagePopup.ShowByKey("FriendMenuGiftsOut");
                }
            }
        }

        void OnSendGiftSucceeded()
        {
            string messageText = Localization.Get("FriendMenuRequestSuccess") + " ";
            int count = App.FacebookGiftsManager.AvailablesGiftCount;
            messageText += count > 0 ? string.Format(Localization.Get("FriendsAvailableGiftsCount"), count)
                                          : Localization.Get("FriendsSentGiftLimitReachedAlert");
            UIMessagePopup.Show(messageText);
        }
    }
}
