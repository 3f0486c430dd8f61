// Stand-in for the Google Mobile Ads plug-in (not available here): no ad ever loads; every load request fails at once.
// AdFailedToLoadEventArgs is the project's own copy in src/GoogleMobileAds/Api.
using System;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Male,
    }

    public enum AdPosition
    {
        Top,
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        /// <summary>Nothing reads the targeting back, so the builder keeps none of it.</summary>
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) { return this; }
            public Builder AddKeyword(string keyword) { return this; }
            public Builder SetGender(Gender g) { return this; }
            public Builder SetBirthday(DateTime date) { return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { return this; }
            public Builder AddExtra(string key, string value) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public static class MobileAds
    {
        static MobileAds()
        {
            UnityEngine.Host.OnReset += () => { AppId = null; PauseOnBackground = false; };
        }

        /// <summary>The app id the game initialised with (null before Initialize).</summary>
        public static string AppId { get; private set; }
        public static bool PauseOnBackground { get; private set; }

        public static void Initialize(string appId) { AppId = appId; }
        public static void SetiOSAppPauseOnBackground(bool pause) { PauseOnBackground = pause; }
    }

    /// <summary>Shared base: the ad events and the failing load.</summary>
    public abstract class AdBase
    {
        public const string NoFill = "No fill: ads are not available here";

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        /// <summary>How many load requests were made.</summary>
        public int LoadRequests { get; private set; }

        /// <summary>
        /// Every load fails at once and synchronously inside the load call, raising
        /// OnAdFailedToLoad with NoFill. The real SDK loads from the network asynchronously and may
        /// succeed. OnAdLoaded, OnAdOpening and the other events are never raised here.
        /// </summary>
        protected void FailLoad()
        {
            LoadRequests++;
            if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = NoFill });
        }

        public bool IsLoaded() { return false; }
    }

    public class BannerView : AdBase
    {
        public AdPosition Position { get; private set; }
        public bool Visible { get; private set; }
        public bool Destroyed { get; private set; }

        /// <summary>
        /// The ad unit id and size are ignored and no banner is ever drawn. Visible only records
        /// the Show, Hide and Destroy calls.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Position = position;
            Visible = true;
        }

        public void LoadAd(AdRequest request) { FailLoad(); }
        public void Show() { Visible = true; }
        public void Hide() { Visible = false; }
        public void Destroy() { Destroyed = true; Visible = false; }
    }

    public class InterstitialAd : AdBase
    {
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { FailLoad(); }
        /// <summary>Nothing is loaded, so nothing shows.</summary>
        public void Show() { }
        public void Destroy() { }
    }

    public class RewardBasedVideoAd : AdBase
    {
        private static RewardBasedVideoAd _instance;

        static RewardBasedVideoAd()
        {
            UnityEngine.Host.OnReset += () => { _instance = null; };
        }

        public static RewardBasedVideoAd Instance
        {
            get
            {
                if (_instance == null) _instance = new RewardBasedVideoAd();
                return _instance;
            }
        }

        private RewardBasedVideoAd() { }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            FailLoad();
        }

        /// <summary>Nothing is loaded, so nothing shows.</summary>
        public void Show() { }
    }
}
