/*
 * Covers a UI element or the whole scene with a lock overlay while an item has no rights, and
 * removes it once the item is bought or an ad is closed. InitLock asks IapManager for rights and
 * adds the overlay child only when locked. Purchase and ad events, subscribed in Start and dropped
 * in OnDestroy, call UnLock. UnLock only sets a flag; the next Update runs Unlocking, which
 * removes the overlays, records the unlock and calls onUnlock.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UILock : MonoBehaviour
{
    public UnityAction onUnlock;
    public UnityAction onClose;
    /// <summary>
    /// Item type and index set by InitLock; Locked, OnEnable and Unlocking all read them.
    /// </summary>
    protected ItemType type;
    /// <summary>
    /// When true, Unlocking stores lockItemName in GameData instead of granting IapManager rights.
    /// </summary>
    public bool unlockByAds = false;
    protected int itemIdx = -100;
    public string lockItemName;

    MiniStoreUI.StoreType _storeType;

    /// <summary>
    /// Name given to the overlay so Unlocking can find it again with transform.Find.
    /// </summary>
    protected static string lockName = "[LOCK]";

    public MiniStoreUI.StoreType storeType
    {
        get { return _storeType; }
    }

    /// <summary>
    /// Set by UnLock and cleared by Update after Unlocking has run once.
    /// </summary>
    private bool unlocking = false;
    // Use this for initialization
    void Start()
    {
        AddEventsManager();
    }

    // Update is called once per frame
    void Update()
    {
        if (unlocking)
        {
            Unlocking();
            unlocking = false;
        }
    }


    private void OnEnable()
    {
        // Re-checks each time the object is enabled, so an item bought while it was inactive
        // unlocks; owning eAll unlocks any type.
        if (IapManager.instance.IsBuy(type) || IapManager.instance.IsBuy(ItemType.eAll))
        {
            UnLock();
        }
    }

    private void OnDestroy()
    {
        IapManager.instance.onPurchaseItemsSuccess -= OnPurchaseItemSuccess;

        PluginManagerAD.Instance.OnAdVideoRewardEvent -= OnRewardClosed;
        PluginManagerAD.Instance.OnAdIntersitialRewardEvent -= OnInterstitialClosed;
    }

    protected void AddEventsManager()
    {
        IapManager.instance.onPurchaseItemsSuccess += OnPurchaseItemSuccess;

        PluginManagerAD.Instance.OnAdVideoRewardEvent += OnRewardClosed;
        PluginManagerAD.Instance.OnAdIntersitialRewardEvent += OnInterstitialClosed;
    }

    public void OnBtnClose()
    {
        if (null != onClose)
        {
            onClose();
        }
    }

    private void Unlocking()
    {
        Transform lockObj = transform.Find(lockName);
        if (null != lockObj)
        {
            Destroy(lockObj.gameObject);
        }

        // sceneLock is static, so any UILock that unlocks also removes the current scene-wide
        // lock; detaching it takes it out of the hierarchy at once, since Destroy only acts later
        // in the frame.
        if (null != sceneLock)
        {
            sceneLock.parent = null;
            Destroy(sceneLock.gameObject);
        }

        if (!unlockByAds)
        {
            IapManager.instance.SetRights(type, itemIdx);
        }
        else
        {
            GameData.instance.unlockedItemName = lockItemName;
        }

        if (null != onUnlock)
        {
            onUnlock();
        }
    }

    public void UnLock()
    {
        unlocking = true;
    }

    public static GameObject lockPrefab;
    public static GameObject fullscreenLockPrefab;
    static Transform sceneLock;

    /// <summary>
    /// Returns false and adds nothing when the item already has rights; otherwise adds the normal
    /// or full-screen overlay as a child at pos. Both prefabs are loaded once and kept in static
    /// fields.
    /// </summary>
    public bool InitLock(ItemType type, int itemIdx, Vector2 pos, MiniStoreUI.StoreType storeType, bool fullScreen = false)
    {
        _storeType = storeType;
        this.type = type;
        this.itemIdx = itemIdx;

        if (Locked())
        {
            if (lockPrefab == null)
            {
                lockPrefab = Resources.Load<GameObject>("Prefabs/Lock/UILock");
            }

            if (fullscreenLockPrefab == null)
            {
                fullscreenLockPrefab = Resources.Load<GameObject>("Prefabs/Lock/FullSceenLock");
            }

            GameObject prefab = null;
            if (!fullScreen)
            {
                prefab = lockPrefab;
            }
            else
            {
                prefab = fullscreenLockPrefab;
            }

            RectTransform rect = Object.Instantiate<GameObject>(prefab).GetComponent<RectTransform>();
            rect.name = lockName;
            rect.SetParent(this.transform);
            rect.localScale = Vector3.one;
            rect.anchoredPosition = pos;
        }
        else
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds a full-screen LockScene under the object named Canvas, clears its button's click
    /// listeners and adds a UILock to it. When the item already has rights the object is destroyed
    /// at once and null is returned; otherwise it becomes the shared sceneLock.
    /// </summary>
    public static UILock CreateSceneLock(ItemType type, int itemIdx, Vector2 pos, MiniStoreUI.StoreType storeType)
    {
        GameObject parent = GameObject.Find("Canvas");
        GameObject sceneLockPrefab = Resources.Load<GameObject>("Prefabs/Lock/LockScene");
        GameObject sceneLock = GameObject.Instantiate<GameObject>(sceneLockPrefab);
        sceneLock.name = "LockScene";

        sceneLock.transform.parent = parent.transform;
        sceneLock.transform.localScale = Vector3.one;
        sceneLock.transform.position = Vector3.zero;
        sceneLock.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        sceneLock.GetComponent<RectTransform>().offsetMax = Vector2.zero;

        sceneLock.GetComponent<Button>().onClick.RemoveAllListeners();

        UILock lockInst = sceneLock.AddComponent<UILock>();
        if (lockInst.InitLock(type, itemIdx, pos, storeType, true))
        {
            UILock.sceneLock = sceneLock.transform;
        }
        else
        {
            UILock.sceneLock = null;
            GameObject.DestroyImmediate(sceneLock);
            lockInst = null;
        }

        return lockInst;
    }

    /// <summary>
    /// True whenever IapManager reports no rights for this type and index.
    /// </summary>
    public bool Locked()
    {
        if (!IapManager.instance.CheckRights(type, itemIdx))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Routes the current ad network's close callbacks to this lock: closing an admob interstitial
    /// or rewarded ad, or a baidu interstitial, unlocks it. Callbacks are assigned, not added, so
    /// the last lock to call Active receives them; other ad types register nothing.
    /// </summary>
    public void Active()
    {
        Debug.Log("UILock.Active");
        switch (UNInterFace.sharePlugin.GetAdType())
        {
            case "admob":

                GoogleMobileAdsScript.Instance().OnInterstitialClosed = () =>
                {
                    Debug.Log("onInterstitialClosed");
                    this.OnInterstitialClosed();
                };

                GoogleMobileAdsScript.Instance().OnInterstitialLoadFailed = () =>
                {
                };

                GoogleMobileAdsScript.Instance().OnRewardClosed =() =>
                {
                     this.OnRewardClosed();
                };

                GoogleMobileAdsScript.Instance().OnRewardLoadFailed = () =>
                {
                };

                break;
            case "baidu":
                baidudemo.Instance().OnInterstitialClosed = () =>
                {
                    Debug.Log("onInterstitialClosed");
                    this.OnInterstitialClosed();
                };


                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Called for any purchase, so it checks again that this lock's type, or eAll, is now bought.
    /// </summary>
    public void OnPurchaseItemSuccess()
    {
        Debug.Log("UILock.OnPurchaseItemSuccess");
        if (IapManager.instance.IsBuy(type) || IapManager.instance.IsBuy(ItemType.eAll))
        {
            UnLock();
        }
    }

    public void OnInterstitialClosed()
    {
        Debug.Log("OnInterstitialClosed");
        UnLock();
    }

    public void OnRewardClosed()
    {
        UnLock();
    }

}
