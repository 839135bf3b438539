/*
 * The two directions a scroll can run in: horizontal or vertical.
 */
namespace Sniper.UI.Menus
{
    public enum ScrollDir
    {
        Horizontal,
        Vertical
    }
}
