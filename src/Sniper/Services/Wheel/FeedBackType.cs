namespace Sniper.Services.Wheel
{
    /// <summary>
    /// The kind of result that the wheel's result popup shows.
    /// </summary>
    public enum FeedBackType
    {
    }
}
