using Store.Offer.StartupBanner;
using User.Progression;
using User;
using UnityEngine;
using RegionData;
using WeaponDatas;
using GameTitle.Data;
using Store.PriceTest.IAP;

namespace Store.Offer.StartupBanner {
	/// <summary>
	/// Values are implicit, so inserting a member renumbers every one after it.
	/// </summary>
	public enum StartupBannerType {
		Currency,
		Weapon,
		Region,
		Monthly,
		WorldOps,
		Event,

		BlastFromThePast,
		StartPack
	}
}
