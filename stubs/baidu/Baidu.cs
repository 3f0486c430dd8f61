// Stand-in for the Baidu ads plug-in (not available here): no ad ever loads; load requests answer onAdFailedToLoad at once.

namespace baidu
{
    /// <summary>Event names the plug-in passes to its handlers.</summary>
    public static class BaiduEvent
    {
        public const string onAdLoaded = "onAdLoaded";
        public const string onAdFailedToLoad = "onAdFailedToLoad";
        public const string onAdClose = "onAdClose";
    }

    public enum AdSize
    {
        Banner320x50,
    }

    public enum AdPosition
    {
        TOP_CENTER,
    }

    public delegate void BaiduEventHandler(string eventName, string msg);

    public class Baidu
    {
        public const string NoFill = "no fill: ads are not available here";

        private static Baidu _instance;

        static Baidu()
        {
            UnityEngine.Host.OnReset += () => { _instance = null; };
        }

        public static Baidu Instance()
        {
            if (_instance == null) _instance = new Baidu();
            return _instance;
        }

        public event BaiduEventHandler bannerEventHandler;
        public event BaiduEventHandler interstitialEventHandler;

        public string AppID { get; private set; }
        public int InterstitialLoadRequests { get; private set; }
        public int BannerRequests { get; private set; }
        public bool BannerRemoved { get; private set; }

        public void initBaidu(string appId, string bannerId, string interstitialId, string videoId)
        {
            AppID = appId;
        }

        public bool isInterstitialReady() { return false; }

        public void loadInterstitial()
        {
            InterstitialLoadRequests++;
            RaiseInterstitialEvent(BaiduEvent.onAdFailedToLoad, NoFill);
        }

        /// <summary>Nothing is loaded, so nothing shows.</summary>
        public void showInterstitial() { }

        public void showBannerRelative(AdSize size, AdPosition position, int offset)
        {
            BannerRequests++;
            BannerRemoved = false;
            RaiseBannerEvent(BaiduEvent.onAdFailedToLoad, NoFill);
        }

        public void removeBanner() { BannerRemoved = true; }

        // ---- test-facing ----
        public void RaiseInterstitialEvent(string eventName, string msg) { if (interstitialEventHandler != null) interstitialEventHandler(eventName, msg); }
        public void RaiseBannerEvent(string eventName, string msg) { if (bannerEventHandler != null) bannerEventHandler(eventName, msg); }
    }
}
