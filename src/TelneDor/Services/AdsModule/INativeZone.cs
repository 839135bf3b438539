using AudienceNetwork;
using UnityEngine;
using UnityEngine.UI;

namespace TelneDor.Services.AdsModule
{
    /// <summary>
    /// The views that a native ad fills and registers for clicks.
    /// </summary>
    public interface INativeZone
    {
        RectTransform MediaView { get; }
        RectTransform CTARectTransform { get; }
        RectTransform IconView { get; }
        AdChoices AdChoices { get; }
        Text AdvertiserName { get; }
        Text SocialContext { get; }
        Text Body { get; }
        Text Sponsored { get; }
        Text CallToAction { get; }
        Camera Camera { get; }
    }
}
