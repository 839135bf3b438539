using System;
using TelneDor.Services.SocialNetworking;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    /// <summary>
    /// The mail's detail panel: what a friend sent or asks for, and the one button that answers it.
    /// </summary>
    public class UIMailItemPopup : MonoBehaviour
    {
        [SerializeField]
        private Text _labelMessage;
        [SerializeField]
        private Text _labelButton;

        private Request _request;
        private Action<object> _clicked;

        /// <summary>
        /// "Tom sent you Coins." or "Tom asks you for Energy.", with the friend's name when known.
        /// </summary>
        public static string Message(Request request)
        {
            var friend = App.Facebook.Friends.Find(f => f.Id == request.fromId);
            string item;
            switch (request.requesType)
            {
                case RequestType.SendCoins:
                case RequestType.GiftCoins: item = "ItemSoftCurrency"; break;
                case RequestType.SendDiamond:
                case RequestType.GiftDiamond: item = "ItemHardCurrency"; break;
                default: item = "ItemEnergy"; break;
            }
            return Localization.Format(request.IsAskfor ? "MailItemPopupAsk" : "MailItemPopupGift", friend != null ? friend.Name : request.fromId, Localization.Get(item));
        }

        public void Show(Request request, string buttonLabel, Action<object> clicked)
        {
            _request = request;
            _clicked = clicked;
            _labelMessage.text = Message(request);
            _labelButton.text = buttonLabel;
            gameObject.SetActive(true);
        }

        public void OnButtonClicked()
        {
            _clicked(_request);
        }
    }
}
