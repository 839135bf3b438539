using System;

namespace TelneDor.Services.AdsModule
{
    /// <summary>
    /// A provider of rewarded videos; Show reports whether the player earned the reward.
    /// </summary>
    public interface IVideo
    {
        void Show(string placement, Action<bool> completed);
        bool IsReady();
    }
}
