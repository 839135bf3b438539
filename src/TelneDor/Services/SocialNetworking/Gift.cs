namespace TelneDor.Services.SocialNetworking
{
	/// <summary>
	/// A claimed gift: what it adds and how much.
	/// </summary>
	public class Gift
	{
		public GiftType GiftType { get; private set; }

		public int Count { get; private set; }

		public Gift(GiftType giftType, int count)
		{
			GiftType = giftType;
			Count = count;
		}
	}
}
