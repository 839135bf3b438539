namespace TelneDor.Services.AdsModule
{
    /// <summary>
    /// A provider of interstitials, which loads one ahead on Cache.
    /// </summary>
    public interface IInterstitial
    {
        void Show(string placement);
        bool IsReady();
        void Cache();
    }
}
