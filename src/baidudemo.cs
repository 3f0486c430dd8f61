/*
 * Bridges the Baidu ads plugin to game code. On Start it subscribes to the plugin's banner and
 * interstitial events and initialises it with IDs from UNInterFace.sharePlugin. Interstitial load
 * failures and closes are passed on to the public UnityAction callbacks. Instance finds or creates
 * a single component, which UILock.Active uses to attach its unlock handler.
 */
using UnityEngine;
using baidu;
using UnityEngine.Events;

public class baidudemo : MonoBehaviour
{
	
	
	// Use this for initialization
	void Start ()
	{
        Baidu.Instance ().bannerEventHandler+= onBannerEvent;
        Baidu.Instance().interstitialEventHandler += onInterstitialEvent;

        // Unless Instance() has already found or made one, the first started component becomes the instance.
        if (null == ins)
        {
            ins = this;
        }

        string AppID = UNInterFace.sharePlugin.GetAppID();
        string BannerID = UNInterFace.sharePlugin.GetBannerID();
        string InterstitialID = UNInterFace.sharePlugin.GetInterstitialID();

        Baidu baidu = Baidu.Instance ();
        baidu.initBaidu (AppID, BannerID, InterstitialID, "video id");

		
	}

	
	void OnDestroy ()
	{
		// Unsubscribes on destroy so the plugin no longer calls into this component.
		Baidu.Instance ().bannerEventHandler -= onBannerEvent;
		Baidu.Instance().interstitialEventHandler -= onInterstitialEvent;
	}

	// Update is called once per frame
	void Update ()
    {

       
    }

	void OnGUI ()
	{
	}
	
	void onInterstitialEvent(string eventName, string msg)
	{
		Debug.Log ("handler onBaiduEvent---"+eventName+"   "+msg);

        // A loaded event triggers nothing; only load failure and close reach the callbacks, each
        // skipped when unset.
        if (eventName == BaiduEvent.onAdLoaded)
        {

        }
        else if (eventName == BaiduEvent.onAdFailedToLoad)
        {
            if (OnInterstitialLoadFailed != null)
            {
                OnInterstitialLoadFailed();
            }
        }
        else if (eventName == BaiduEvent.onAdClose)
        {
            if (null != OnInterstitialClosed)
            {
                OnInterstitialClosed();
            }
        }
    }
		
	void onBannerEvent(string eventName, string msg)
	{
		Debug.Log ("handler onBaiduBannerEvent---"+eventName+"   "+msg);
	}

	//--------------------------

	public static baidudemo Instance()
	{
		
		
		// Looks for an existing component first and only then creates a new GameObject, so
		// repeated calls return the same one.
		if (null == ins)
		{
			ins = FindObjectOfType<baidudemo>();
		}
		if (null == ins)
		{
			ins = new GameObject("baidudemo").AddComponent<baidudemo>();
		}
		
		return ins;
	}
	
	static baidudemo ins = null;
	
	
	public UnityAction OnRewardClosed;
	public UnityAction OnRewardLoadFailed;

    public UnityAction OnInterstitialClosed;
    public UnityAction OnInterstitialLoadFailed;

    /// <summary>
    /// Shows the ad only when one is ready; otherwise it only starts loading, and a later call is
    /// needed to show it.
    /// </summary>
    public void ShowInterstitial()
	{

        Baidu baidu = Baidu.Instance();

        if (baidu.isInterstitialReady ())
        {
            baidu.showInterstitial ();
        }
        else
        {
            baidu.loadInterstitial ();
        }
	}
	
	public void ShowRewardBasedVideo()
	{
	}



    private bool hideBanner = false;
    public void HideBanner()
    {
		Baidu baidu = Baidu.Instance ();
		baidu.removeBanner ();
        hideBanner = true;
    }

    public void ShowBanner()
    {
		Baidu baidu = Baidu.Instance ();
		// Places a 320x50 banner at the top centre of the screen.
		baidu.showBannerRelative (AdSize.Banner320x50, AdPosition.TOP_CENTER,0);
        hideBanner = false;

    }
}
