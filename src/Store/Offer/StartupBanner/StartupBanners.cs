using System.Collections.Generic;

namespace Store.Offer.StartupBanner
{
	/// <summary>
	/// The startup banners' service: each banner shown, accepted or declined is reported to analytics.
	/// </summary>
	public class StartupBanners
	{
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
		}
	}
}
