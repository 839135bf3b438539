using System;
using System.Collections.Generic;
using System.Globalization;
using TelneDor.Core;

namespace Store.Offer
{
	/// <summary>
	/// A sale of weapons, each at its discount, until its expiry date (UTC round-trip text; none for a
	/// sale that doesn't end).
	/// </summary>
	[Serializable]
	public class WeaponSalePromotion
	{
		public List<WeaponSalePromotionItem> Items = new List<WeaponSalePromotionItem>();

		public string ExpireDate;

		public bool HasExpireDate
		{
			get { return !string.IsNullOrEmpty(ExpireDate); }
		}

		public DateTime ExpireDateTime
		{
			get { return HasExpireDate ? DateTime.Parse(ExpireDate, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal) : DateTime.MaxValue; }
		}

		public TimeSpan TimeLeft
		{
			get { return ExpireDateTime - AppDateTime.UtcNow; }
		}
	}
}
