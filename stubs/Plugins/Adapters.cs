// Stand-in for the native ad, analytics and toast adapters (not available here): no ad ever loads, calls are recorded.
using System;
using System.Collections.Generic;

/// <summary>Native ad bridge: ad close/reward callbacks come only from a test's Raise* call.</summary>
public class PluginManagerAD
{
    private static PluginManagerAD _instance;

    static PluginManagerAD()
    {
        UnityEngine.Host.OnReset += () => { _instance = null; };
    }

    public static PluginManagerAD Instance
    {
        get
        {
            if (_instance == null) _instance = new PluginManagerAD();
            return _instance;
        }
    }

    public event Action OnAdVideoRewardEvent;
    public event Action OnAdIntersitialRewardEvent;

    /// <summary>Whether the game last asked to show the native icon ad (none is ever drawn).</summary>
    public bool NativeIconAdShown { get; private set; }

    public void ShowNativeIconAd(bool show) { NativeIconAdShown = show; }

    // ---- test-facing ----
    public void RaiseAdVideoReward() { if (OnAdVideoRewardEvent != null) OnAdVideoRewardEvent(); }
}

/// <summary>Ad manager of the native side: requests are recorded, no ad is ever ready.</summary>
public class ADManager
{
    private static ADManager _instance;

    static ADManager()
    {
        UnityEngine.Host.OnReset += () => { _instance = null; };
    }

    public static ADManager instance
    {
        get
        {
            if (_instance == null) _instance = new ADManager();
            return _instance;
        }
    }

    /// <summary>Whether this build carries ads at all.</summary>
    public bool AdIncluded = true;
    /// <summary>The price (yuan) of removing ads as the native side tells it; none is known here.</summary>
    public int NoAdAmount = 0;
    /// <summary>Whether the "ads removed" tip may show.</summary>
    public bool AdTip = false;
    /// <summary>A rewarded ad is never loaded here; only a test may pretend one is.</summary>
    public bool RewardAdReady = false;

    public readonly List<string> InterstitialRequests = new List<string>();
    public readonly List<string> RewardAdRequests = new List<string>();

    public bool IncludeAd() { return AdIncluded; }
    public bool HasRewardAd(string placement) { return RewardAdReady; }
    public void showRewardAd(string placement) { RewardAdRequests.Add(placement); }
    public void showInterstital(string placement) { InterstitialRequests.Add(placement); }
    public void ShowInterstitialVideoAd(string placement) { InterstitialRequests.Add(placement); }
    public void Showbanner() { }
    public int GetNoAdAmount() { return NoAdAmount; }
    public bool AdRemoved() { return PluginManager.Instance.IsAdRemovedByIAP; }
    public bool ShowAdTip() { return AdTip; }
}

/// <summary>Analytics / rating adapter: calls are recorded; a rating succeeds only when a test raises it.</summary>
public class AnalyAdapter
{
    private static AnalyAdapter _instance;

    static AnalyAdapter()
    {
        UnityEngine.Host.OnReset += () => { _instance = null; };
    }

    public static AnalyAdapter getInstance()
    {
        if (_instance == null) _instance = new AnalyAdapter();
        return _instance;
    }

    public readonly List<string> Levels = new List<string>();
    public int RateusRequests { get; private set; }

    public void startLevel(string level) { Levels.Add(level); }

    /// <summary>Would open the store's rating page; see PluginManager.RaiseRateusSucceed.</summary>
    public void rateus() { RateusRequests++; }
}

/// <summary>Native toast adapter: toasts are recorded.</summary>
public class SSCInternalAdapter
{
    private static SSCInternalAdapter _instance;

    static SSCInternalAdapter()
    {
        UnityEngine.Host.OnReset += () => { _instance = null; };
    }

    public static SSCInternalAdapter getInstance()
    {
        if (_instance == null) _instance = new SSCInternalAdapter();
        return _instance;
    }

    public readonly List<string> Toasts = new List<string>();

    public void makeToast(string message)
    {
        Toasts.Add(message);
        UnityEngine.Debug.Log("[toast] " + message);
    }
}
