// Stand-in for the native store/share bridge (not available here): the store answers unpaid, nothing is granted unless a test raises it.
using System;
using System.Collections.Generic;

/// <summary>Product kinds the native store knows.</summary>
public enum SkuType
{
    Inapp,
}

/// <summary>
/// The bridge to the native side. The store answers unpaid: a purchase fails, a restore finds nothing,
/// price requests are only recorded. A test raises what the native side would answer with the Raise* methods.
/// </summary>
public class PluginManager
{
    private static PluginManager _instance;

    static PluginManager()
    {
        UnityEngine.Host.OnReset += () => { _instance = null; };
    }

    public static PluginManager Instance
    {
        get
        {
            if (_instance == null) _instance = new PluginManager();
            return _instance;
        }
    }

    public readonly IapPlugin iapPlugin;
    public readonly SharePlugin sharePlugin;

    public PluginManager()
    {
        iapPlugin = new IapPlugin(this);
        sharePlugin = new SharePlugin();
    }

    /// <summary>Set by the game when the no-ads purchase is owned; a plain flag.</summary>
    public bool IsAdRemovedByIAP { get; set; }

    // Store answers (IapManager subscribes to these).
    public event Action<string, string> OnIAPInfoGetedEvent;   // productId, price
    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string> OnPurchaseFailedEvent;
    public event Action<string> OnRestoreFailedEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action<string> OnRestoreSuccessEvent;
    public event Action<string> OnRestoreCancelledEvent;
    public event Action OnNoRestoreEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;
    public event Action OnProductsNotReadyEvent;

    /// <summary>Raised when the player has rated the app (only a test raises it).</summary>
    public event Action OnRateusSuccedEvent;

    /// <summary>Called with the answer to RequestPermission (assigned, not added, by the callers).</summary>
    public Action<bool> OnPermissionAction;

    /// <summary>Hints shown with ShowHint, in order.</summary>
    public readonly List<string> Hints = new List<string>();

    /// <summary>How many times the game asked for the photo-saving permission. Nobody answers by itself.</summary>
    public int PermissionRequests { get; private set; }

    public void ShowHint(string message)
    {
        Hints.Add(message);
        UnityEngine.Debug.Log("[hint] " + message);
    }

    public void RequestPermission()
    {
        PermissionRequests++;
    }

    // ---- test-facing: what the native side would answer ----
    public void RaisePermission(bool granted) { if (OnPermissionAction != null) OnPermissionAction(granted); }
    public void RaisePurchaseSuccess(string productId) { if (OnPurchaseSuccessEvent != null) OnPurchaseSuccessEvent(productId); }
    public void RaisePurchaseFailed(string productId) { if (OnPurchaseFailedEvent != null) OnPurchaseFailedEvent(productId); }
    public void RaiseRestoreQuerySuccess(params string[] productIds) { if (OnRestoreQuerySuccessEvent != null) OnRestoreQuerySuccessEvent(productIds); }
    public void RaiseNoRestore() { if (OnNoRestoreEvent != null) OnNoRestoreEvent(); }
    public void RaiseIAPInfo(string productId, string price) { if (OnIAPInfoGetedEvent != null) OnIAPInfoGetedEvent(productId, price); }
    public void RaiseStartIap() { if (OnStartIapEvent != null) OnStartIapEvent(); }
    public void RaiseEndIap() { if (OnEndIapEvent != null) OnEndIapEvent(); }
    public void RaiseRateusSucceed() { if (OnRateusSuccedEvent != null) OnRateusSuccedEvent(); }
}

/// <summary>A purchase request as the game made it.</summary>
public class PurchaseRequest
{
    public string productId;
}

/// <summary>The store half of the bridge. Unpaid: every purchase fails, a restore finds nothing.</summary>
public class IapPlugin
{
    private readonly PluginManager owner;

    public IapPlugin(PluginManager owner) { this.owner = owner; }

    /// <summary>Remote switches; off unless a test or the example turns them on.</summary>
    public readonly Dictionary<string, bool> Switches = new Dictionary<string, bool>();
    public readonly List<string> InfoRequests = new List<string>();
    public readonly List<PurchaseRequest> Purchases = new List<PurchaseRequest>();
    public readonly List<string> RedemptionCodes = new List<string>();
    public readonly List<string> Clipboard = new List<string>();
    public int RestoreRequests { get; private set; }
    public int WechatRequests { get; private set; }

    public void SetSwitch(string name, bool on) { Switches[name] = on; }

    public bool SwitchState(string switchName)
    {
        bool on;
        return switchName != null && Switches.TryGetValue(switchName, out on) && on;
    }

    /// <summary>Records the price request; no price comes back unless a test raises it.</summary>
    public void GetIAPInfoById(string productId) { InfoRequests.Add(productId); }

    /// <summary>Checks owned purchases: the store knows of none, so nothing is answered.</summary>
    public void CheckIAP() { }

    /// <summary>Recorded; no code is ever accepted here.</summary>
    public void UseRedemptionCode(string code) { RedemptionCodes.Add(code); }

    public void CopyToClip(string msg) { Clipboard.Add(msg); }

    /// <summary>WeChat is not installed here: recorded, answers false.</summary>
    public bool GoWechat() { WechatRequests++; return false; }

    /// <summary>Records the request; the store answers unpaid: start, failed, end.</summary>
    public void PurchaseById(string productId, SkuType skuType, int amount, string title, string description)
    {
        Purchases.Add(new PurchaseRequest { productId = productId });
        owner.RaiseStartIap();
        owner.RaisePurchaseFailed(productId);
        owner.RaiseEndIap();
    }

    /// <summary>Nothing to restore.</summary>
    public void RestoreAllPurchases()
    {
        RestoreRequests++;
        owner.RaiseNoRestore();
    }
}

/// <summary>A picture the game saved to the photo album.</summary>
public class SavedImage
{
    public string name;
    public byte[] bytes;
}

/// <summary>The share/device half of the bridge: URLs and saved pictures are recorded, ad ids are settable.</summary>
public class SharePlugin
{
    public readonly List<string> OpenedUrls = new List<string>();
    public readonly List<SavedImage> SavedImages = new List<SavedImage>();

    /// <summary>The ad network the build names ("admob", "baidu" or none); none unless a test sets it.</summary>
    public string AdType = "";
    public string AppID = "";
    public string BannerID = "";
    public string InterstitialID = "";

    public string GetAdType() { return AdType; }
    public string GetAppID() { return AppID; }
    public string GetBannerID() { return BannerID; }
    public string GetInterstitialID() { return InterstitialID; }

    public void OpenUrl(string url)
    {
        OpenedUrls.Add(url);
        UnityEngine.Debug.Log("[open url] " + url);
    }

    public void SaveImage(string name, byte[] bytes, int length)
    {
        SavedImages.Add(new SavedImage { name = name, bytes = bytes });
    }
}

/// <summary>Static door to the same share bridge.</summary>
public static class UNInterFace
{
    public static SharePlugin sharePlugin { get { return PluginManager.Instance.sharePlugin; } }
}
