/*
 * The direction a gradient runs in: horizontal or vertical.
 */
namespace Sniper.UI.Menus
{
	public enum TypeGradient
	{
		Horizontal,
		Vertical
	}
}
