namespace TelneDor.Services.AdsModule
{
    /// <summary>
    /// An ad network that the Ads service initializes.
    /// </summary>
    public interface IProvider
    {
        string Id { get; }
        void Initialize();
    }
}
