/*
 * Kinds of reward that a claimed Gift adds, chosen in ClaimGift.
 */
namespace TelneDor.Services.SocialNetworking
{
	public enum GiftType
	{
		Energy,
		HardCurrency,
		SoftCurrency
	}
}
