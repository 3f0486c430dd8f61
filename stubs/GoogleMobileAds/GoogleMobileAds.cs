// Stand-in for the Google Mobile Ads plug-in (not available here): no ad ever loads; every load request fails at once.
// AdFailedToLoadEventArgs is the project's own copy in src/GoogleMobileAds/Api.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown,
        Male,
        Female,
    }

    public enum AdPosition
    {
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        Center,
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public static readonly AdSize MediumRectangle = new AdSize(300, 250);
        public static readonly AdSize IABBanner = new AdSize(468, 60);
        public static readonly AdSize Leaderboard = new AdSize(728, 90);
        public static readonly AdSize SmartBanner = new AdSize(0, 0, true);

        public int Width { get; private set; }
        public int Height { get; private set; }
        public bool IsSmartBanner { get; private set; }

        public AdSize(int width, int height) : this(width, height, false) { }

        private AdSize(int width, int height, bool smart)
        {
            Width = width;
            Height = height;
            IsSmartBanner = smart;
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdRequest
    {
        public const string Version = "3.0.0";
        public const string TestDeviceSimulator = "SIMULATOR";

        public List<string> TestDevices { get; private set; }
        public List<string> Keywords { get; private set; }
        public DateTime? Birthday { get; private set; }
        public Gender? Gender { get; private set; }
        public bool? TagForChildDirectedTreatment { get; private set; }
        public Dictionary<string, string> Extras { get; private set; }

        private AdRequest(Builder b)
        {
            TestDevices = new List<string>(b.testDevices);
            Keywords = new List<string>(b.keywords);
            Birthday = b.birthday;
            Gender = b.gender;
            TagForChildDirectedTreatment = b.childDirected;
            Extras = new Dictionary<string, string>(b.extras);
        }

        public class Builder
        {
            internal readonly List<string> testDevices = new List<string>();
            internal readonly List<string> keywords = new List<string>();
            internal readonly Dictionary<string, string> extras = new Dictionary<string, string>();
            internal DateTime? birthday;
            internal Gender? gender;
            internal bool? childDirected;

            public Builder AddTestDevice(string deviceId) { testDevices.Add(deviceId); return this; }
            public Builder AddKeyword(string keyword) { keywords.Add(keyword); return this; }
            public Builder SetGender(Gender g) { gender = g; return this; }
            public Builder SetBirthday(DateTime date) { birthday = date; return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { childDirected = tag; return this; }
            public Builder AddExtra(string key, string value) { extras[key] = value; return this; }
            public AdRequest Build() { return new AdRequest(this); }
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

        protected void FailLoad()
        {
            LoadRequests++;
            if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = NoFill });
        }

        public bool IsLoaded() { return false; }
    }

    public class BannerView : AdBase
    {
        public string AdUnitId { get; private set; }
        public AdSize Size { get; private set; }
        public AdPosition Position { get; private set; }
        public bool Visible { get; private set; }
        public bool Destroyed { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            AdUnitId = adUnitId;
            Size = adSize;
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
        public string AdUnitId { get; private set; }
        public bool Destroyed { get; private set; }

        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }

        public void LoadAd(AdRequest request) { FailLoad(); }
        /// <summary>Nothing is loaded, so nothing shows.</summary>
        public void Show() { }
        public void Destroy() { Destroyed = true; }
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

        public string LastAdUnitId { get; private set; }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            LastAdUnitId = adUnitId;
            FailLoad();
        }

        /// <summary>Nothing is loaded, so nothing shows.</summary>
        public void Show() { }
    }
}
