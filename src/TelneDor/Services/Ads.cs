using System;
using System.Collections.Generic;
using System.Linq;
using TelneDor.Services.AdsModule;

namespace TelneDor.Services
{
	/// <summary>
	/// The ad networks, one per Id as each registers itself: an ad is shown by the first that has one
	/// ready.
	/// </summary>
	public static class Ads
	{
		public enum Ad
		{
			Interstitial,
			IncentivizedVideo
		}

		private class Config
		{
			public int InterstitialsBeforeNoAds = 3;
		}

		private static readonly List<IProvider> _providers = new List<IProvider>();

		/// <summary>
		/// A paying user is shown no interstitial.
		/// </summary>
		public static bool PayingUser { get; set; }

		public static void RegisterProvider(IProvider provider)
		{
			_providers.RemoveAll(p => p.Id == provider.Id);
			_providers.Add(provider);
		}

		public static void Initialize()
		{
			foreach (var provider in _providers)
			{
				provider.Initialize();
				var interstitial = provider as IInterstitial;
				if (interstitial != null)
				{
					interstitial.Cache();
				}
			}
		}

		/// <summary>
		/// Returns whether an ad was shown; with none ready, completed is told false at once.
		/// </summary>
		public static bool Show(Ad ad, string placement, Action<bool> completed)
		{
			if (ad == Ad.IncentivizedVideo)
			{
				var video = _providers.OfType<IVideo>().FirstOrDefault(v => v.IsReady());
				if (video != null)
				{
					video.Show(placement, completed);
					return true;
				}
			}
			else if (!PayingUser)
			{
				var interstitial = _providers.OfType<IInterstitial>().FirstOrDefault(i => i.IsReady());
				if (interstitial != null)
				{
					interstitial.Show(placement);
					if (completed != null) completed(true);
					return true;
				}
			}

			if (completed != null) completed(false);
			return false;
		}

		public static bool HasAvailableVideos()
		{
			return _providers.OfType<IVideo>().Any(v => v.IsReady());
		}

		/// <summary>
		/// The no-ads offer is for a user who doesn't pay once enough interstitials were shown.
		/// </summary>
		public static bool CanShowNoAds(int interstitialsShown)
		{
			return !PayingUser && interstitialsShown >= RemoteConfig.Get("Ads", new Config()).InterstitialsBeforeNoAds;
		}
	}
}
