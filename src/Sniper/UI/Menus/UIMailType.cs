namespace Sniper.UI.Menus
{
    /// <summary>
    /// Which mail the mail window lists.
    /// </summary>
    public enum UIMailType
    {
        All,
        Gifts,
        Requests
    }
}
