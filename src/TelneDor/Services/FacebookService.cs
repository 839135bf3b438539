/*
 * Awake starts the SDK. A kept session found at init and a fresh login both lead to OnLoggedIn,
 * which fires three Graph requests and raises SessionStateChanged at once, before any answer
 * arrives. The answers fill LocalUser and Friends and pass app requests on, and each user then
 * gets a picture request that raises UserChanged.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using TelneDor.Services.SocialNetworking;
using UnityEngine;

namespace TelneDor.Services
{
	/// <summary>
	/// The player's Facebook session over the SDK; SessionStateChanged is raised when it starts or ends.
	/// Once logged in, the player, the friends and their pictures load from the Graph API, and the app
	/// requests received go to the gifts manager.
	/// </summary>
	public class FacebookService : MonoBehaviour
	{
		public event Action SessionStateChanged;

		/// <summary>
		/// Raised as each user or picture loads.
		/// </summary>
		public event Action<IUser> UserChanged;

		private readonly List<IUser> _friends = new List<IUser>();

		private void Awake()
		{
			FB.Init(OnInitComplete);
		}

		public bool IsLoggedIn
		{
			get { return FB.IsLoggedIn; }
		}

		public bool IsEnabled
		{
			// When RemoteConfig gives null, a new Config stands in, so the service counts as
			// enabled by default.
			get { return (RemoteConfig.Get("Facebook", (Config)null) ?? new Config()).Enabled; }
		}

		public IUser LocalUser { get; private set; }

		public List<IUser> Friends
		{
			get { return _friends; }
		}

		public void Login(Action<bool> callback)
		{
			FB.LogInWithReadPermissions(new[] { "public_profile", "user_friends" }, result =>
			{
				// A login counts only when the SDK reports a session and the result was neither
				// cancelled nor in error.
				bool success = FB.IsLoggedIn && !result.Cancelled && string.IsNullOrEmpty(result.Error);
				if (success)
				{
					OnLoggedIn();
				}
				if (callback != null)
				{
					callback(success);
				}
			});
		}

		public void Logout()
		{
			if (!FB.IsLoggedIn)
			{
				return;
			}

			FB.LogOut();
			LocalUser = null;
			// These are cleared before the event, so listeners of SessionStateChanged see an empty
			// session.
			_friends.Clear();
			if (SessionStateChanged != null)
			{
				SessionStateChanged();
			}
		}

		/// <summary>
		/// A session kept from the last run is taken up.
		/// </summary>
		private void OnInitComplete()
		{
			if (FB.IsLoggedIn)
			{
				OnLoggedIn();
			}
		}

		private void OnLoggedIn()
		{
			FB.API("me?fields=id,name", HttpMethod.GET, result =>
			{
				if (string.IsNullOrEmpty(result.Error))
				{
					var user = new User(result.ResultDictionary);
					LocalUser = user;
					LoadPicture(user);
				}
			});
			FB.API("me/friends?fields=id,name", HttpMethod.GET, result =>
			{
				// The list is cleared inside the callback, so a second login replaces the friends
				// rather than adding duplicates; a failed request leaves it empty.
				_friends.Clear();
				foreach (var entry in Entries(result))
				{
					var friend = new User(entry);
					_friends.Add(friend);
					LoadPicture(friend);
				}
			});
			FB.API("me/apprequests?fields=id,from,data", HttpMethod.GET, result =>
			{
				foreach (var entry in Entries(result))
				{
					var from = (IDictionary<string, object>)entry["from"];
					App.FacebookGiftsManager.AddRequest((string)from["id"], entry["data"] as string);
					// Each request is deleted on the server once it is handed to the gifts
					// manager, so it is not added again on the next login.
					FB.API((string)entry["id"], HttpMethod.DELETE);
				}
			});
			if (SessionStateChanged != null)
			{
				SessionStateChanged();
			}
		}

		private static IEnumerable<IDictionary<string, object>> Entries(IGraphResult result)
		{
			object data = null;
			if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary.TryGetValue("data", out data))
			{
				foreach (IDictionary<string, object> entry in (List<object>)data)
				{
					yield return entry;
				}
			}
		}

		private void LoadPicture(User user)
		{
			FB.API(user.Id + "/picture?type=square&width=128&height=128", HttpMethod.GET, result =>
			{
				// The picture is set on the same User object held in LocalUser or Friends, so
				// listeners of UserChanged find it there.
				user.Picture = result.Texture;
				if (UserChanged != null)
				{
					UserChanged(user);
				}
			});
		}

		private class User : IUser
		{
			public User(IDictionary<string, object> values)
			{
				Id = (string)values["id"];
				Name = (string)values["name"];
			}

			public string Id { get; private set; }

			public string Name { get; private set; }

			public Texture Picture { get; set; }
		}

		private class Config
		{
			public bool Enabled = true;
		}
	}
}
