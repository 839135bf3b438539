namespace WeaponDatas
{
	/// <summary>
	/// A skin of the player's bullets, an item sold like a weapon.
	/// </summary>
	public class BulletSkinData : DiscountableItemData
	{
	}
}
