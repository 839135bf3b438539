/*
 * Decides whether to ask the player for a rating and handles the answer. AskForRating checks
 * persisted PlayerPrefs flags, network reachability and a remote "AppRate" config, which falls
 * back to built-in defaults. If every check passes, it starts a coroutine on the singleton that
 * shows the window manager's first IRatingPopup popup. That coroutine waits until the popup is
 * inactive, then raises OnPupupDismissed. GoRating then opens the store page or a feedback mail,
 * depending on the star count.
 */
using TelneDor.Core;
using TelneDor.Menu;
using TelneDor.Services;
using UnityEngine;
using System.Collections;
using System.Linq;

namespace TelneDor.Misc
{
	public class AppRater : AutoCreateSingleton<AppRater>
	{
		public static int NumberOfStarToAcceptReview
		{
			get { return GetConfig().NumberOfStarToAcceptReview; }
		}

		public static bool AskedForRating
		{
			get { return PlayerPrefs.GetInt(SaveTag.AskedForRating, 0) != 0; }
		}

		public static bool HasRated
		{
			get { return PlayerPrefs.GetInt(SaveTag.HasRated, 0) != 0; }
		}

		public static bool AskedForSpecOpsRating
		{
			get { return PlayerPrefs.GetInt(SaveTag.AskedForSpecOpsRating, 0) != 0; }
		}

		public static bool AskForRating(int levelNumber)
		{
			// Both flags live in PlayerPrefs, so once set they suppress the prompt in later
			// sessions too.
			if (AskedForRating || HasRated)
			{
				return false;
			}

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				return false;
			}

			var config = GetConfig();
			if (!config.Enabled)
			{
				return false;
			}

			// With the default minimum of 5, level 4 returns false and level 5 goes on.
			if (levelNumber < config.MinimumLevelNumber)
			{
				return false;
			}

			Instance.ShowRatingPopup(config);

			// Saved at once, so quitting before answering still counts as asked.
			PlayerPrefs.SetInt(SaveTag.AskedForRating, 1);
			PlayerPrefs.Save();

			return true;
		}

		private void ShowRatingPopup(Config config)
		{
			StartCoroutine(RatingProcess());
		}

		public static event System.Action OnPupupDismissed;
		private IEnumerator RatingProcess()
		{
			UIWindowManager windowManager = FindObjectOfType<UIWindowManager>();
			UIPopupWindow popup = windowManager.PopupWindows.FirstOrDefault((p) => p is IRatingPopup);
			
			if (popup != null)
			{
				popup.Show();

				while (popup.isActiveAndEnabled)
				{
					yield return null;
				}

				if (OnPupupDismissed != null)
					OnPupupDismissed ();
			}
		}

		private static Config GetConfig()
		{
			// A missing remote entry yields null and falls back to the shared Default instance.
			return RemoteConfig.Get("AppRate", (Config)null) ?? Config.Default;
		}

		public static void GoRating(int starNum)
		{
			// With the default threshold of 4, a rating of 4 or 5 opens the store page, while 1 to
			// 3 opens mail.
			if (starNum >= GetConfig().NumberOfStarToAcceptReview)
			{
				ContinueToRateURL();
			}
			else
			{
				SendMail();
			}

			PlayerPrefs.SetInt(SaveTag.HasRated, 1);
		}

		public static void SendMail()
		{
			string url = "mailto:" + MyEscape(GetConfig().Email) + "?subject=" + MyEscape(GetConfig().Subject) + "&body=" + MyEscape(GetConfig().Body);
			Application.OpenURL(url);
		}

		private static string MyEscape(string url)
		{
			// EscapeURL turns spaces into '+', which mailto takes literally, so "a b" becomes
			// "a+b" and then "a%20b".
			return WWW.EscapeURL(url).Replace("+", "%20");
		}

		public static void ContinueToRateURL()
		{
			Application.OpenURL(GetConfig().GetOSUrl());
		}

		private class Config
		{
			public bool Enabled = true;
			public string Title = string.Empty;
			public string ButtonRateUs = string.Empty;
			public string ButtonSendFeedback = string.Empty;
			public int MinimumLevelNumber = 5;
			public int NumberOfStarToAcceptReview = 4;

			public string Email = "feedback@example.com";
			public string Subject = "Sniper 3D Assassin Ops";
			public string Body = string.Empty;

			public string GetOSUrl()
			{
				return "market://details?id=com.melvelin.sniper";

			}
			public static readonly Config Default = new Config();
		}

		private class SaveTag
		{
			public static readonly string AskedForRating = "AppRaterAskedForRating";
			public static readonly string HasRated = "AppRaterHasRated";
			public static readonly string AskedForSpecOpsRating = "AppRaterAskedForSpecOpsRaing";
		}
	}
}
