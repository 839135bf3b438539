/*
 * Declares IAP price tiers and a chooser that picks an IAP id.
 */
namespace Store.PriceTest.IAP{
	public enum IAPPriceTier{
		Tier1,
		Tier2,
		Tier3,
		Tier4,
		Tier5
	}

	public interface IapIdChooser {
		string FindBestFitIap(BuyableInfo info);
	}
}
