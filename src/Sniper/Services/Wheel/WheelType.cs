namespace Sniper.Services.Wheel
{
    /// <summary>
    /// The kind of wheel that a result popup reports on.
    /// </summary>
    public enum WheelType
    {
    }
}
