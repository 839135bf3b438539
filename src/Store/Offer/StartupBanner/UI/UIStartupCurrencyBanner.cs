namespace Store.Offer.StartupBanner.UI
{
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using Sniper.UI.Menus;
	using TelneDor.Util;

	public class UIStartupCurrencyBanner : UIStartupBanner
	{
		// Here you select the best offer for player according to his current progress
		[SerializeField]
		UIStartupBannerOfferElement[] _offers;

		[SerializeField]
		Text _packageTitle;

		[SerializeField]
		Text _originalAmount;

		[SerializeField]
		Text _offerAmount;

		// This one is needed just for special "Thank you" popup showing the items got.
		[SerializeField]
		UIGiftConfirmationPopup _buyThanks;

		/// <summary>
		/// The offer index for the player's top region, two regions per offer.
		/// </summary>
		int Tier
		{
			get
			{
				// Two regions map to one offer: top region 5 gives tier 2; the clamp keeps regions
				// past the last offer on the final entry.
				return Mathf.Clamp (Mathf.FloorToInt(App.User.Regions.Top.Number / 2), 0, _offers.Length - 1);
			}
		}

		StoreItemPackData CurrentOfferData
		{
			get { return _offers[Tier].PackData; }
		}

		public override StartupBannerType Type
		{
			get { return StartupBannerType.Currency; }
		}

		public override Dictionary<string, object> Parameters
		{
			get
			{
				return new Dictionary<string, object>() { { "Item_Id", CurrentOfferData.IapId.id } };
			}
		}

		void OnEnable()
		{
			_packageTitle.text = CurrentOfferData.Title;
			_offerAmount.text = CurrentOfferData.Items[0].Amount.FormattedString();
			// The original price is shown as half the pack amount, so the banner always implies a
			// 2x offer; integer division rounds an odd amount down.
			_originalAmount.text = (CurrentOfferData.Items[0].Amount/2).FormattedString();
			// Only the current tier's thumbnail is switched on here; thumbnails of other tiers are
			// left as they were.
			_offers[Tier].Thumbnail.SetActive(true);
		}

		public override void OnAccept()
		{
			base.OnAccept();

			// The popup closes only on a successful purchase; any other result leaves the banner
			// open.
			App.Store.Buy(CurrentOfferData, result =>
			{
				if (result == BuyResult.Succeeded)
				{
					_buyThanks.Show(CurrentOfferData.Items, null);
					_parentPopup.Dismiss();
				}
			}, Currency.Iap, 1, null);

		}
	}
}
