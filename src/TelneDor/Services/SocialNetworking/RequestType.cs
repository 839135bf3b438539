namespace TelneDor.Services.SocialNetworking
{
	/// <summary>
	/// What a friend's app request holds: an ask (Send...) or a gift (Gift...).
	/// </summary>
	public enum RequestType
	{
		SendCoins,
		SendDiamond,
		SendEnergy,
		GiftCoins,
		GiftDiamond,
		GiftEnergy
	}
}
