namespace Sniper.UI.Menus
{
    /// <summary>
    /// What the friends screen offers: sending gifts, or asking for them.
    /// </summary>
    public enum UIFriendRequestType
    {
        Sent,
        AskFor
    }
}
