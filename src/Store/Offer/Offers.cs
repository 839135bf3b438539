namespace Store.Offer
{
	/// <summary>
	/// App's offers; the weapon sales put their discounts on the weapons from the start.
	/// </summary>
	public class Offers
	{
		private readonly WeaponSale _weaponSale = new WeaponSale();

		public Offers()
		{
			_weaponSale.ValidPromotions();
		}

		public WeaponSale WeaponSale
		{
			get { return _weaponSale; }
		}
	}
}
