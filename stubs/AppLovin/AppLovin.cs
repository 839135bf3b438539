// Stand-in for the AppLovin SDK's Unity plug-in: no ad is loaded until a test's own call completes the load; events reach the listener object's onAppLovinEventReceived by SendMessage on the next frame.
using System.Collections.Generic;
using UnityEngine;

public static class AppLovin
{
    static readonly Queue<string> Events = new Queue<string>();
    static string _listener;
    static bool _interstitialLoading, _interstitialReady, _videoLoading, _videoReady;
    static Messenger _messenger;

    /// <summary>What the player does with the next rewarded video: REWARDAPPROVED or USERCLOSEDEARLY.</summary>
    internal static string VideoResult = "REWARDAPPROVED";

    public static void SetUnityAdListener(string gameObjectName) { _listener = gameObjectName; }
    /// <summary>
    /// Only logs here, unlike the AppLovin plug-in, which starts initializing the native SDK.
    /// </summary>
    public static void InitializeSdk() { Debug.Log("AppLovin: SDK initialized"); }
    public static void PreloadInterstitial(string zoneId) { _interstitialLoading = !_interstitialReady; }
    public static bool HasPreloadedInterstitial(string zoneId) { return _interstitialReady; }
    public static void LoadRewardedInterstitial(string zoneId) { _videoLoading = !_videoReady; }
    public static bool IsIncentInterstitialReady(string zoneId) { return _videoReady; }

    public static void ShowInterstitial()
    {
        if (!_interstitialReady) return;
        _interstitialReady = false;
        Send("DISPLAYEDINTER", "HIDDENINTER");
    }

    public static void ShowRewardedInterstitial()
    {
        if (!_videoReady) return;
        _videoReady = false;
        Send("DISPLAYEDREWARDED", VideoResult, "HIDDENREWARDED");
    }

    /// <summary>Answers the loads asked for: each is loaded, or fails.</summary>
    internal static void CompleteLoads(bool loaded)
    {
        if (_interstitialLoading) Send(loaded ? "LOADEDINTER" : "LOADINTERFAILED");
        if (_videoLoading) Send(loaded ? "LOADEDREWARDED" : "LOADREWARDEDFAILED");
        _interstitialReady |= _interstitialLoading && loaded;
        _videoReady |= _videoLoading && loaded;
        _interstitialLoading = _videoLoading = false;
    }

    internal static void Reset()
    {
        Events.Clear();
        _listener = null;
        _interstitialLoading = _interstitialReady = _videoLoading = _videoReady = false;
        VideoResult = "REWARDAPPROVED";
    }

    static void Send(params string[] events)
    {
        foreach (var e in events) Events.Enqueue(e);
        if (_messenger) return;
        var go = new GameObject("[AppLovin]");
        Object.DontDestroyOnLoad(go);
        _messenger = go.AddComponent<Messenger>();
    }

    class Messenger : MonoBehaviour
    {
        void Update()
        {
            while (Events.Count > 0)
            {
                var listener = GameObject.Find(_listener);
                var e = Events.Dequeue();
                if (listener) listener.SendMessage("onAppLovinEventReceived", e, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
