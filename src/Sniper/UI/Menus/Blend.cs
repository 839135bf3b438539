namespace Sniper.UI.Menus
{
	/// <summary>
	/// How a gradient colour meets the colour a vertex already has.
	/// </summary>
	public enum Blend
	{
		Override,
		Add,
		Multiply
	}
}
