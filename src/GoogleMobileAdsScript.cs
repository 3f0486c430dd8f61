/*
 * Wraps the Google Mobile Ads Unity plugin for banner, interstitial and reward-based video ads in
 * one MonoBehaviour that callers reach through Instance(). Start initializes the SDK with an app
 * ID from UNInterFace.sharePlugin and subscribes to the shared reward video object, so it must run
 * before RequestRewardBasedVideo. Each Request method builds its AdRequest through CreateAdRequest
 * and loads a fresh ad. The Show methods play an ad only once the SDK reports it loaded. Most SDK
 * events only log, but close and load-failure events are forwarded through the public UnityAction
 * fields.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;
using UnityEngine.Events;
using UnityEngine.UI;

public class GoogleMobileAdsScript : MonoBehaviour
{
    static string outputMessage = string.Empty;
    /// <summary>
    /// Cached instance, filled either by Instance() or by the first Start() that finds it empty.
    /// </summary>
    static GoogleMobileAdsScript ins = null;

    private BannerView bannerView;

    private InterstitialAd interstitial;

    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Smoothed frame time, kept up to date by Update.
    /// </summary>
    private float deltaTime = 0.0f;

    public bool testAD = true;

    /// <summary>
    /// HandleRewardBasedVideoClosed always invokes this when set, whether or not a reward event
    /// came first.
    /// </summary>
    public UnityAction OnRewardClosed; //激励视频关闭时的回调
    public UnityAction OnRewardLoadFailed; //激励视频加载失败的回调
    public UnityAction OnInterstitialClosed; //插屏广告关闭时的回调
    public UnityAction OnInterstitialLoadFailed; //插屏广告加载失败时的回调

    public GoogleMobileAdsScript()
    {
    }
    /// <summary>
    /// Looks first at the cached instance, then for any GoogleMobileAdsScript in the scene, and
    /// only when neither exists creates a new GameObject carrying one. It therefore never returns
    /// null, but a newly created component has no rewardBasedVideo until Unity calls its Start.
    /// </summary>
    public static GoogleMobileAdsScript Instance()
    {
        if (ins == null)
        {
            ins = FindObjectOfType<GoogleMobileAdsScript>();
        }
        if (ins == null)
        {
            ins = new GameObject("GoogleMobileAdsScript").AddComponent<GoogleMobileAdsScript>();
        }

        return ins;
    }

    public static string OutputMessage
    {
        set { outputMessage = value; }
    }

    /// <summary>
    /// Set by HideBanner and cleared by ShowBanner; while it is true, RequestBanner loads nothing.
    /// </summary>
    private bool hideBanner = false;

    public void Start()
    {
        // Keeps any instance already chosen by Instance(); a second component in the scene still
        // initializes ads but does not replace the cached one.
        if (ins == null)
        {
            ins = this;
        }
        string appId = "YOUR_ADMOB_APP_ID";
        // The app ID passed to the SDK comes from the native plugin, and it overwrites the literal
        // on the line above.
        appId = UNInterFace.sharePlugin.GetAppID();
        MobileAds.SetiOSAppPauseOnBackground(true);

        // Initialize the Google Mobile Ads SDK.
        MobileAds.Initialize(appId);

        // Get singleton reward based video ad reference.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;
    }
    /// <summary>
    /// The reward video object is shared SDK state that outlives this component, so its handlers
    /// are removed here to stop events from reaching a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdOpening -= this.HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted -= this.HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdRewarded -= this.HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed -= this.HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdLeavingApplication -= this.HandleRewardBasedVideoLeftApplication;
        }
    }
    public void Update()
    {
        // Exponential moving average: each frame moves the value 10% toward the latest frame time.
        // For example, from 0.02 with a 0.03 frame it becomes 0.02 + (0.03 - 0.02) * 0.1 = 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
    // Returns an ad request with custom ad targeting.
    AdRequest CreateAdRequest()
    {
        // Every ad kind shares this request. It registers the simulator and one fixed device as
        // test devices and adds a keyword, targeting values, a not-child-directed tag and a
        // background color extra.
        return new AdRequest.Builder().
                AddTestDevice(AdRequest.TestDeviceSimulator).
                AddTestDevice("0123456789ABCDEF0123456789ABCDEF").
                AddKeyword("game").
                SetGender(Gender.Male).
                SetBirthday(new DateTime(1985, 1, 1)).
                TagForChildDirectedTreatment(false).
                AddExtra("color_bg", "9B30FF").
                Build();
    }

    public void RequestBanner()
    {
        // A hidden banner stays hidden: no new view is created or loaded until ShowBanner clears
        // the flag.
        if (hideBanner) { return; }
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        adUnitId = UNInterFace.sharePlugin.GetBannerID();
        // The previous view is destroyed first so that at most one banner exists; each new view
        // gets its own handler subscriptions.
        if (bannerView != null)
        {
            this.bannerView.Destroy();
        }
        // SmartBanner sizes the ad to the screen width, and the view is anchored at the top.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);
        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += this.HandleAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        // Called when an ad is clicked.
        bannerView.OnAdOpening += this.HandleAdOpened;
        // Called when the user returned from the app after an ad click.
        bannerView.OnAdClosed += this.HandleAdClosed;
        // Called when the ad click caused the user to leave the application.
        bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;
        AdRequest request = this.CreateAdRequest();
        this.bannerView.LoadAd(request);
    }
    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        adUnitId = UNInterFace.sharePlugin.GetInterstitialID();
        // A new interstitial object is created on every request, and the old one is destroyed
        // first so that only the newest one can be shown.
        if (interstitial != null)
        {
            this.interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);
        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        // Called when an ad is clicked.
        interstitial.OnAdOpening += this.HandleInterstitialOpened;
        // Called when the user returned from the app after an ad click.
        interstitial.OnAdClosed += this.HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;
        AdRequest request = this.CreateAdRequest();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Loads into the shared reward video object assigned in Start, using a fixed ad unit ID
    /// instead of one from the plugin. Calling it before Start has run finds rewardBasedVideo still
    /// null.
    /// </summary>
    public void RequestRewardBasedVideo()
    {
        string adUnitId = "ca-app-pub-3940256099942544/5224354917";
        this.rewardBasedVideo.LoadAd(this.CreateAdRequest(), adUnitId);
    }

    /// <summary>
    /// Returns true only when an interstitial was loaded and shown. On false, callers can carry on
    /// without waiting for OnInterstitialClosed.
    /// </summary>
    public bool ShowInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            return true;
        }
        else
        {
            print("Interstitial is not ready yet");
        }
        return false;
    }
    /// <summary>
    /// Unlike ShowInterstitial, this reports nothing back; callers learn the outcome only through
    /// OnRewardClosed or OnRewardLoadFailed.
    /// </summary>
    public void ShowRewardBasedVideo()
    {
        if (this.rewardBasedVideo != null && this.rewardBasedVideo.IsLoaded())
        {
            this.rewardBasedVideo.Show();
        }
        else
        {
            print("Reward based video ad is not ready yet");
        }
    }
    /// <summary>
    /// The flag is set even when no banner exists yet, so a later RequestBanner call is also
    /// suppressed.
    /// </summary>
    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
        }
        this.hideBanner = true;

    }
    /// <summary>
    /// Clears the flag even when there is no banner; a banner that was never requested or was
    /// destroyed must still be loaded through RequestBanner.
    /// </summary>
    public void ShowBanner()
    {
        if (bannerView != null)
        {
            bannerView.Show();
        }
        this.hideBanner = false;
    }
    /// <summary>
    /// Banner events only log; none of them reaches the public callbacks.
    /// </summary>
    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received");
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }
    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print(
            "HandleInterstitialFailedToLoad event received with message: "
                             + args.Message);
        // Forwarded so that callers waiting for an interstitial can continue when none loaded.
        if (OnInterstitialLoadFailed != null)
        {
            OnInterstitialLoadFailed();
        }
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        print("HandleInterstitialClosed event received");
        // Lets callers resume their flow once the interstitial is dismissed.
        if (OnInterstitialClosed != null)
        {
            OnInterstitialClosed();
        }
    }

    public void HandleInterstitialLeftApplication(
                       object sender, EventArgs args)
    {
        print("HandleInterstitialLeftApplication event received");
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(
                                  object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
                "HandleRewardBasedVideoFailedToLoad event received with message: "
                                   + args.Message);
        // Lets callers stop waiting for a video that will not load.
        if (OnRewardLoadFailed != null)
        {
            OnRewardLoadFailed();
        }
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(
                                 object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        if (OnRewardClosed != null)
        {
            OnRewardClosed();
        }
    }

    /// <summary>
    /// Logs the reward type and amount only and raises no callback, so granting a reward depends on
    /// OnRewardClosed.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(
                               object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
                "HandleRewardBasedVideoRewarded event received for "
                            + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(
        object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }

}
