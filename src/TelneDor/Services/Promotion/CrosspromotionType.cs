namespace TelneDor.Services.Promotion
{
    /// <summary>
    /// Where a promotion was shown, sent as the store link's utm_medium.
    /// </summary>
    public enum CrosspromotionType
    {
        Icon
    }
}
