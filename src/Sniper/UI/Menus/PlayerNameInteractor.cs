/*
 * Registers the network player once and reports the outcome through the static
 * OnPlayerNameRegistered event, with the current user name, whether or not registration was
 * needed.
 */
using UnityEngine;
using System;

namespace Sniper.UI.Menus
{
    public class PlayerNameInteractor : MonoBehaviour
    {
        public string PlayerName { get { return App.NetworkUser.UserName; } }

        public static event Action<bool, bool /*serverError*/, string> OnPlayerNameRegistered;
        public static event Action<bool, string, DateTime> OnPlayerNameChanged;

        public bool HasNameToBeChanged { get; set; }

        public void TryRegisterName()
        {
            if (App.NetworkUser.Registered)
            {
                // An already registered player is reported as a success with no server error,
                // without calling RegisterPlayer.
                if (OnPlayerNameRegistered != null)
                    OnPlayerNameRegistered(true, false, PlayerName);
                return;
            }

            // Subscribing before RegisterPlayer catches the result even if it is raised during the
            // call. The handler unsubscribes itself, so each request produces one report.
            App.NetworkUser.UserRegiestered += OnUserRegistered;
            App.NetworkUser.RegisterPlayer();
        }

        private void OnUserRegistered(bool success, bool serverError)
        {
            App.NetworkUser.UserRegiestered -= OnUserRegistered;

            if (OnPlayerNameRegistered != null)
                OnPlayerNameRegistered(success, serverError, PlayerName);
        }
    }
}
