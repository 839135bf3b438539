using System;
using Facebook.Unity;
using UnityEngine;

namespace TelneDor.Services
{
	/// <summary>
	/// The player's Facebook session over the SDK; SessionStateChanged is raised when it ends.
	/// </summary>
	public class FacebookService : MonoBehaviour
	{
		public event Action SessionStateChanged;

		private void Awake()
		{
			FB.Init();
		}

		public bool IsLoggedIn
		{
			get { return FB.IsLoggedIn; }
		}

		public void Logout()
		{
			if (!FB.IsLoggedIn)
			{
				return;
			}

			FB.LogOut();
			if (SessionStateChanged != null)
			{
				SessionStateChanged();
			}
		}
	}
}
