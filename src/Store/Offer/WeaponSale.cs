using System;
using System.Collections.Generic;
using System.Linq;
using TelneDor.Services;
using UnityEngine;
using WeaponDatas;

namespace Store.Offer
{
	/// <summary>
	/// The weapon sales of the remote configuration "WeaponSale" (its default is Resources/WeaponSale):
	/// each item of a sale that hasn't ended puts its discount on its weapon until the sale ends.
	/// </summary>
	public class WeaponSale
	{
		[Serializable]
		public class Config
		{
			public List<WeaponSalePromotion> Promotions = new List<WeaponSalePromotion>();
		}

		public const string RemoteKey = "WeaponSale";

		private readonly Config _default = JsonUtility.FromJson<Config>(Resources.Load<TextAsset>(RemoteKey).text);

		public bool HasPromotion
		{
			get { return ValidPromotions().Count > 0; }
		}

		public List<WeaponSalePromotion> ValidPromotions()
		{
			var valid = RemoteConfig.Get(RemoteKey, _default).Promotions.Where(p => p.TimeLeft > TimeSpan.Zero).ToList();
			foreach (var promotion in valid)
			{
				foreach (var item in promotion.Items.Where(i => i.WeaponData != null))
				{
					item.WeaponData.Discount = item.Discount / 100f;
					item.WeaponData.DiscountExpireDate = promotion.ExpireDateTime;
				}
			}
			return valid;
		}

		/// <summary>
		/// The weapon on sale at the highest discount that the player doesn't own.
		/// </summary>
		public WeaponData GetBestDiscountWeapon()
		{
			return ValidPromotions().SelectMany(p => p.Items).Select(i => i.WeaponData)
				.Where(w => w != null && !w.Owend).OrderByDescending(w => w.Discount).FirstOrDefault();
		}
	}
}
