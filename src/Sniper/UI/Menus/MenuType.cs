namespace Sniper.UI.Menus
{
    /// <summary>
    /// The hub's tabs, named by each tab's UIMenuTypePin.
    /// </summary>
    public enum MenuType
    {
        Arsenal,
        UpGrades,
        Package,
        Task
    }
}
