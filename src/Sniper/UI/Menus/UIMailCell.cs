using System;
using TelneDor.Services.SocialNetworking;
using TelneDor.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Sniper.UI.Menus
{
    /// <summary>
    /// One mail row: the friend's picture and the message; a click hands the request and the row's
    /// highlight to the mail window.
    /// </summary>
    public class UIMailCell : MonoBehaviour
    {
        [SerializeField]
        private RawImage _picture;
        [SerializeField]
        private Text _labelMessage;
        [SerializeField]
        private GameObject _clickOn;

        private Request _request;
        private Action<Request, GameObject> _clicked;

        public void Setup(Request request, UIMailType mailType, Action<Request, GameObject> clicked)
        {
            _request = request;
            _clicked = clicked;
            var friend = App.Facebook.Friends.Find(f => f.Id == request.fromId);
            _picture.texture = friend != null ? friend.Picture : null;
            _labelMessage.text = UIMailItemPopup.Message(request);
            gameObject.SetActiveFast(true);
        }

        public void ShowClickOn(bool show)
        {
            _clickOn.SetActiveFast(show);
        }

        public void OnClicked()
        {
            _clicked(_request, _clickOn);
        }
    }
}
