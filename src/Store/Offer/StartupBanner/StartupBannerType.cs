/*
 * Lists the kinds of startup banner offer that the store distinguishes.
 */
using Store.Offer.StartupBanner;
using UnityEngine;
using WeaponDatas;

namespace Store.Offer.StartupBanner {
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
