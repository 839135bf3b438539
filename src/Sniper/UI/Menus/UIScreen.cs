/*
 * Exposes an inspector-set list of UIWindow components and a CanPushStack flag, true by default,
 * as read-only properties. When the list is unset, Windows returns a new empty list on each call,
 * so anything added to it is not kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TelneDor.Menu;

namespace Sniper.UI.Menus
{
    [Serializable]
    [AddComponentMenu("TelneDor/UI/UIScreen")]
    public class UIScreen : MonoBehaviour
    {
        #region Private Fields
        [SerializeField]
        private List<UIWindow> _windows = null;

        [SerializeField]
        private bool _canPushStack = true;
        #endregion

        #region Properties
        public List<UIWindow> Windows
        {
            get
            {
                return _windows ?? new List<UIWindow>();
            }
        }

        public bool CanPushStack
        {
            get
            {
                return _canPushStack;
            }
        }
        #endregion
    }
}
