using System.Collections.Generic;
using System.Linq;
using Store.Offer.StartupBanner.UI;
using TelneDor.Menu;
using TelneDor.Services;
using UnityEngine;

namespace Store.Offer.StartupBanner
{
	/// <summary>
	/// The startup banners' service: at the menus' start it shows the banner that the configuration
	/// chooses; each banner shown, accepted or declined is reported to analytics, and the declines of
	/// each banner's version are counted.
	/// </summary>
	public class StartupBanners
	{
		private StartupBannerVersion _shown;

		public void BannerShown(StartupBannerType type, Dictionary<string, object> parameters)
		{
			StartupBannerAnalytics.PromoBannerShowed(type.ToString(), parameters);
		}

		public void AcceptBanner(StartupBannerType type, Dictionary<string, object> parameters)
		{
			StartupBannerAnalytics.PromoBannerAccept(type.ToString(), parameters);
		}

		public void DeclineBanner(StartupBannerType type, Dictionary<string, object> parameters)
		{
			StartupBannerAnalytics.PromoBannerCancel(type.ToString(), parameters);
			if (_shown != null && _shown.Type == type)
			{
				PlayerPrefs.SetInt(DeclinesKey(_shown.Type, _shown.Version), Declines(_shown.Type, _shown.Version) + 1);
			}
		}

		/// <summary>
		/// Once the player has won MinLevelToShow normal levels, shows in the startup popup the first
		/// banner of BannerOrder that can show and has been declined fewer than BannerMaxDeclineCount
		/// times in its version.
		/// </summary>
		public void ShowStartupBanner()
		{
			var config = RemoteConfig.Get(StartupBannerConfig.RemoteKey, StartupBannerConfig.Default);
			var popup = Object.FindObjectsOfType<UIWindowManager>().SelectMany(m => m.PopupWindows).OfType<UIStartupBannerPopup>().FirstOrDefault();
			if (!config.Enabled || popup == null || App.User.Regions.Sum(r => r.NormalLevels.Count(l => l.IsCompleted)) < config.MinLevelToShow)
				return;

			var banners = popup.GetComponentsInChildren<UIStartupBanner>(true);
			var banner = config.BannerOrder.Select(type => banners.FirstOrDefault(b => (int)b.Type == type && b.CanShow
				&& Declines(b.Type, b.Version) < config.BannerMaxDeclineCount)).FirstOrDefault(b => b != null);
			if (banner == null)
				return;

			_shown = new StartupBannerVersion { Type = banner.Type, Version = banner.Version };
			popup.Show();
			banner.Show();
		}

		private static int Declines(StartupBannerType type, int version)
		{
			return PlayerPrefs.GetInt(DeclinesKey(type, version));
		}

		private static string DeclinesKey(StartupBannerType type, int version)
		{
			return "BannerDeclines" + type + version;
		}
	}
}
