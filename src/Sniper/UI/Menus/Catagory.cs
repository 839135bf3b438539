namespace Sniper.UI.Menus
{
    /// <summary>
    /// The shop's tabs.
    /// </summary>
    public enum Catagory
    {
        SoftCurrency,
        HardCurrency,
        Prop
    }
}
