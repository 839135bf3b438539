using TelneDor.Menu;

namespace Store.Offer.StartupBanner.UI
{
	/// <summary>
	/// The popup that holds the startup banners; a banner closes it once declined or taken.
	/// </summary>
	public class UIStartupBannerPopup : UIPopupWindow
	{
	}
}
