namespace Store.PiggyBank
{
	/// <summary>
	/// The IAP item that breaks the piggy bank: buying it gives the player what the bank holds.
	/// </summary>
	public class PiggyBankTier : StoreItemPackData
	{
		public override bool CanBuyApply(int quantity)
		{
			return App.PiggyBankIndicator.CanBreakPiggy;
		}

		public override void BuyApply(int quantity)
		{
			App.PiggyBankIndicator.Break();
		}
	}
}
