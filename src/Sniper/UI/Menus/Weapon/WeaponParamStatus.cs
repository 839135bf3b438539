namespace Sniper.UI.Menus.Weapon
{
	/// <summary>
	/// How a weapon meets a requirement; a higher value is shown first.
	/// </summary>
	public enum WeaponParamStatus
	{
		Ok,
		Recommended,
		Required,
		Success
	}
}
