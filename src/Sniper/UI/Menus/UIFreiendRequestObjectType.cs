namespace Sniper.UI.Menus
{
    /// <summary>
    /// Which gifts the friends screen's rows offer.
    /// </summary>
    public enum UIFreiendRequestObjectType
    {
        All,
        SoftCurrency,
        HardCurrency,
        Energy
    }
}
