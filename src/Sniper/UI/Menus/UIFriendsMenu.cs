using TelneDor.Util;
using UnityEngine;

namespace Sniper.UI.Menus
{
    /// <summary>
    /// The friends screen: a row per Facebook friend, to send gifts to or to ask for them. It lists
    /// again each time it opens, as asked before it opened; once closed it goes back to gift rows of all objects.
    /// </summary>
    public class UIFriendsMenu : TelneDor.Menu.UIWindow
    {
        [SerializeField]
        private RectTransform _grid;
        [SerializeField]
        private UIFriendCell _cellPrefab;

        private UIFriendRequestType _requestType;
        private UIFreiendRequestObjectType _objectType;

        protected override void OnLateEnable()
        {
            base.OnLateEnable();
            AskForFriend(_requestType, _objectType);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _requestType = UIFriendRequestType.Sent;
            _objectType = UIFreiendRequestObjectType.All;
        }

        /// <summary>
        /// Cells are reused: only the shortfall is made, and cells past the friends are hidden.
        /// </summary>
        public void AskForFriend(UIFriendRequestType requestType, UIFreiendRequestObjectType objectType)
        {
            _requestType = requestType;
            _objectType = objectType;
            var friends = App.Facebook.Friends;
            for (var i = _grid.childCount; i < friends.Count; i++)
            {
                Instantiate(_cellPrefab, _grid).transform.ResetLocal();
            }

            for (var i = 0; i < _grid.childCount; i++)
            {
                var cell = _grid.GetChild(i).GetComponent<UIFriendCell>();
                cell.gameObject.SetActiveFast(i < friends.Count);
                if (i < friends.Count)
                {
                    cell.Setup(friends[i], requestType, objectType);
                }
            }
        }
    }
}
