using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;


/// <summary>
/// 用户内购信息类（暂时只记录非消耗品/消耗品信息）
/// 关于消耗品信息：需要将消耗品的类型、itemidx和iapId
/// </summary>
public class Goods
{
    public ItemType type;   //type为非消耗品信息时，itemId为iap名称

    public bool isBuy;          //是否已经购买，为true时表示需要过滤掉的非消耗品iap

    public int itemIdx = -1;

    public string iapId = string.Empty;

    public Goods(ItemType type, int itemIdx, string iapId, bool isBuy)
    {
        this.type = type;
        this.itemIdx = itemIdx;
        this.iapId = iapId;
        this.isBuy = isBuy;
    }
}
/// <summary>
/// iap管理类了，单例类
/// </summary>
public class IapManager : MonoBehaviour
{
    public const string IAPID_ALL = "IAPID_ALL";
    public const string IAPID_COMPLEXION = "IAPID_COMPLEXION";
    public const string IAPID_SYSTEM = "IAPID_SYSTEM";
    public const string IAPID_NO_ADS = "IAPID_NO_ADS";

    private static IapManager _inst = null;
    public static IapManager instance
    {
        get
        {
            if (_inst == null)
            {
                GameObject go = new GameObject("[IapManager]");
                return go.AddComponent<IapManager>();
            }

            return _inst;
        }
        set
        {
            _inst = value;
        }
    }

    // 不能买的要尽快通知出来，以免在UI显示的时候，UI不能正确显示
    public UnityAction onPurchaseItemsSuccess;

    private Dictionary<string, string> prices;
    //初始化应用内购买表，里面都是关于可以解锁的物品信息
    private List<Goods> allGoods = new List<Goods>();
    private void Awake()
    {
        if (_inst != null)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _inst = this;
            DontDestroyOnLoad(this.gameObject);
            InitGoods();
            InitIapCallback();
            string ALL = GetIAPID(IAPID_ALL);
            string COMPLEXION = GetIAPID(IAPID_COMPLEXION);
            string SYSTEM = GetIAPID(IAPID_SYSTEM);
            string NO_ADS = GetIAPID(IAPID_NO_ADS);
            //Init IAP price db
            prices = new Dictionary<string, string>
            {
                { ALL, "$1.99" },
            };
        }
    }

    /// <summary>
    /// 是否可以广告
    /// </summary>
    public bool CheckADRights()
    {
        string ALL = GetIAPID(IAPID_ALL);
        string COMPLEXION = GetIAPID(IAPID_COMPLEXION);
        string NO_ADS = GetIAPID(IAPID_NO_ADS);
        if (IsBuy(ALL) || IsBuy(NO_ADS))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 是否可以使用相关功能 true 可以  false 不可以
    /// </summary>
    /// <param name="type">父物品类型</param>
    /// <param name="idx">子物品下标</param>
    /// <returns></returns>
    public bool CheckRights(ItemType type, int idx = -1)
    {
        foreach (var item in allGoods)
        {
            if (item.type == type && item.itemIdx == idx + 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 设置相关物品类型(单个物品)的使用权限 true 成功 false 失败
    /// </summary>
    /// <param name="type">父物品类型</param>
    /// <param name="idx">子物品下标</param>
    /// <returns></returns>
    public bool SetRights(ItemType type, int idx = -1)
    {
        foreach (var item in allGoods)
        {
            if (item.type == type && item.itemIdx == (idx + 1))
            {
                allGoods.Remove(item);
                PlayerPrefs.SetInt(type.ToString() + "_" + item.itemIdx.ToString(), 1);
                Debug.Log("SetRights for " + type.ToString() + "_" + item.itemIdx.ToString());
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 获取iap价格
    /// </summary>
    /// <param name="iapKey">iap键</param>
    /// <returns></returns>
    public string GetIAPPrice(string iapKey)
    {
        string productId = GetIAPID(iapKey);
        if (prices.ContainsKey(productId))
        {
            return prices[productId];
        }
        else
        {
            return String.Empty;
        }
    }
    public string GetIAPID(string key)
    {
        string iapId = string.Empty;
        switch (key)
        {
            case IAPID_ALL:
            {
                iapId = "1";
            }break;
            case IAPID_COMPLEXION:
            {
                iapId = "2";
            }break;
            case IAPID_SYSTEM:
            {
                iapId = "3";
            }break;
            case IAPID_NO_ADS:
            {
                iapId = "4";
            }break;
            default:
                break;
        }
        return iapId;
    }

    public string GetIAPID(ItemType itemType)
    {
        string key = String.Empty;
        switch (itemType)
        {
            case ItemType.eAll:
                {
                    key = IAPID_ALL;
                }break;
            case ItemType.eCharacters:
                {
                    key = IAPID_COMPLEXION;
                }
                break;
            case ItemType.eBodysystems:
                {
                    key = IAPID_SYSTEM;
                }
                break;
            case ItemType.eNoADs:
                {
                    key = IAPID_NO_ADS;
                }
                break;
        }
        string IapID = GetIAPID(key);
        return IapID;
    }

    public void GetIAPInfo()
    {
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_ALL));
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_NO_ADS));
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_SYSTEM));
        PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_COMPLEXION));
    }

    public void CheckIAP()
    {
        PluginManager.Instance.iapPlugin.CheckIAP();
    }

    public void UseRedemptionCode(string code)
    {
        PluginManager.Instance.iapPlugin.UseRedemptionCode(code);
    }
    public void CopyToClip(string msg)
    {
        PluginManager.Instance.iapPlugin.CopyToClip(msg);
    }
    public bool SwitchState(string switchName)
    {
        return PluginManager.Instance.iapPlugin.SwitchState(switchName);
    }
    public bool GoWechat()
    {
        return PluginManager.Instance.iapPlugin.GoWechat();
    }
    public void BuyAll()
    {
        string productId = GetIAPID(IAPID_ALL);
        if (IsBuy(productId))
        {
            return;
        }

        PluginManager.Instance.iapPlugin.PurchaseById(productId, SkuType.Inapp, 12, "解锁全部", "解锁全部");
    }

    public void BuyComplexion()
    {
        string productId = GetIAPID(IAPID_COMPLEXION);
        string all = GetIAPID(IAPID_ALL);
        if (IsBuy(productId) || IsBuy(all))
        {

            return;
        }

        PluginManager.Instance.iapPlugin.PurchaseById(productId, SkuType.Inapp, 1, string.Empty, string.Empty);
    }

    public void BuySystem()
    {
        string productId = GetIAPID(IAPID_SYSTEM);
        string all = GetIAPID(IAPID_ALL);
        if (IsBuy(productId) || IsBuy(all))
        {

            return;
        }

        PluginManager.Instance.iapPlugin.PurchaseById(productId, SkuType.Inapp, 1, string.Empty, string.Empty);
    }

    public void BuyADs()
    {
        string productId = GetIAPID(IAPID_NO_ADS);
        string all = GetIAPID(IAPID_ALL);
        if (IsBuy(productId) || IsBuy(all))
        {

            return;
        }
        PluginManager.Instance.iapPlugin.PurchaseById(productId, SkuType.Inapp, 1, string.Empty, string.Empty);
    }

    public void Restore()
    {
        PluginManager.Instance.iapPlugin.RestoreAllPurchases();
    }

    private void InitGoods()
    {
        string ALL = GetIAPID(IAPID_ALL);
        string COMPLEXION = GetIAPID(IAPID_COMPLEXION);
        string SYSTEM = GetIAPID(IAPID_SYSTEM);
        string NO_ADS = GetIAPID(IAPID_NO_ADS);

        allGoods.Clear();
        //非消耗品
        //若全部、角色、器官、去码均已购买，不再刷新购买表
        if (IsBuy(ALL) || (IsBuy(COMPLEXION) && IsBuy(SYSTEM) && (IsBuy(NO_ADS))))
            return;

        Goods goods = new Goods(ItemType.eAll, -1, GetIAPID(IAPID_ALL), false);
        allGoods.Add(goods);

        if (!IsBuy(COMPLEXION))
        {
            int[] cks = { 2, 3, 4 };
            AddItemsComplexion(ItemType.eCharacters, cks);
        }
        if (!IsBuy(SYSTEM))
        {
            int[] cks2 = { 4, 10, 2, 8, 6 };
            AddItemsSystem(ItemType.eBodysystems, cks2);
        }
        if (!IsBuy(GetIAPID(NO_ADS)))
        {
            Goods nogoods = new Goods(ItemType.eNoADs, -1, GetIAPID(NO_ADS), false);
            allGoods.Add(nogoods);
        }
    }

    private void InitIapCallback()
    {
        PluginManager.Instance.OnIAPInfoGetedEvent += OnIAPInfoGeted;

        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;

        PluginManager.Instance.OnPurchaseFailedEvent += OnPurchaseFailed;

        PluginManager.Instance.OnRestoreFailedEvent += OnRestoreFailed;

        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;

        PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;

        PluginManager.Instance.OnRestoreCancelledEvent += OnRestoreCancelled;

        PluginManager.Instance.OnNoRestoreEvent += OnNoRestore;

        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;

        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;

        PluginManager.Instance.OnProductsNotReadyEvent += OnProductsNotReady;
    }

    private bool IsBuy(string iapId)
    {
        bool isBuy = false;
        if (PlayerPrefs.GetInt(iapId, 0) == 0)
        {
            isBuy = false;
        }
        else
        {
            isBuy = true;
        }
        return isBuy;
    }

    public bool IsBuy(ItemType itemType)
    {
        string iapID = GetIAPID(itemType);
        bool isBuy = IsBuy(iapID);
        Debug.Log("IapManager.IsBuy iapID: " + iapID + ", isBuy: " + isBuy);
        return isBuy;
    }

    public void SetBuy(string iapId)
    {
        Debug.Log("SetBuy.iapId: " + iapId);
        PlayerPrefs.SetInt(iapId, 1);
        if (onPurchaseItemsSuccess != null)
        {
            Debug.Log("SetBuy.onPurchaseItemsSuccess: " + onPurchaseItemsSuccess);
            onPurchaseItemsSuccess();
        }
        if (iapId == GetIAPID(IAPID_ALL) || iapId == GetIAPID(IAPID_NO_ADS))
        {
            if (PluginManager.Instance != null)
                PluginManager.Instance.IsAdRemovedByIAP = true;
            if (GoogleMobileAdsScript.Instance() != null)
            {
                //banner隐藏
                GoogleMobileAdsScript.Instance().HideBanner();
            }
        }
    }

    private void AddItemsComplexion(ItemType type, int[] items)
    {
        string complexion = GetIAPID(IAPID_COMPLEXION);
        Goods goods = null;
        for (int i = 0; i < items.Length; ++i)
        {
            int isBuy = PlayerPrefs.GetInt(type.ToString() + "_" + items[i].ToString());
            if (isBuy != 1)
            {
                goods = new Goods(type, items[i], complexion, false);
                allGoods.Add(goods);
            }
        }
    }

    private void AddItemsSystem(ItemType type, int[] items)
    {
        string complexion = GetIAPID(IAPID_SYSTEM);
        Goods goods = null;
        for (int i = 0; i < items.Length; ++i)
        {
            int isBuy = PlayerPrefs.GetInt(type.ToString() + "_" + items[i].ToString());
            if (isBuy != 1)
            {
                goods = new Goods(type, items[i], complexion, false);
                allGoods.Add(goods);
            }
        }
    }

    /// <summary>
    /// 获取product的价格回调
    /// </summary>
    /// <param name="iapID"></param>
    /// <param name="price"></param>
    private void OnIAPInfoGeted(string iapID, string price)
    {
        Debug.Log("unity iap: " + iapID + ", price: " + price);
        if (prices.ContainsKey(iapID))
        {
            prices[iapID] = price;
        }
        else
        {
            prices.Add(iapID, price);
        }
    }

    /// <summary>
    /// 购买成功回调
    /// </summary>
    /// <param name="iapId"></param>
    private void OnPurchaseSuccess(string iapId)
    {
        Debug.Log("IapManager.OnPurchaseItemSuccess: " + iapId);
        SetBuy(iapId);
        allGoods.Clear();
        InitGoods();
    }

    /// <summary>
    /// 购买失败回调
    /// </summary>
    /// <param name="iapId"></param>
    private void OnPurchaseFailed(string iapId)
    {
#if UNITY_EDITOR
        Debug.LogError("OnPurchaseFailed iapId: " + iapId);
#endif
    }

    private void OnPurchaseCancelled(string iapId)
    {
    }

    /// <summary>
    /// 恢复购买失败回调
    /// </summary>
    /// <param name="iapId"></param>
    private void OnRestoreFailed(string iapId)
    {
#if UNITY_EDITOR
        Debug.LogError("IapManager.OnRestoreFailed: " + iapId);
#endif
    }

    private void OnRestoreQuerySuccess(string[] iapIds)
    {
#if UNITY_EDITOR
        if (iapIds != null && iapIds.Length > 0)
        {
            foreach (string productId in iapIds)
            {
                Debug.Log("OnRestoreQuerySuccess.iapId: " + productId);
            }
        }
        else
        {
            Debug.Log("OnRestoreQuerySuccess.Not any prodoct");
        }
#else
        if (iapIds != null && iapIds.Length > 0)
        {
            foreach (string productId in iapIds)
            {
                SetBuy(productId);
            }
        }
#endif
        allGoods.Clear();
        InitGoods();
    }

    private void OnRestoreSuccess(string iapId)
    {
#if UNITY_EDITOR
        Debug.Log("IapManager.OnRestoreSuccess: " + iapId);
#endif
    }

    private void OnRestoreCancelled(string iapId)
    {
    }

    /// <summary>
    /// 没有需要恢复的产品
    /// </summary>
    private void OnNoRestore()
    {
#if UNITY_EDITOR
        Debug.LogError("IapManager.OnNoRestore...");
#endif
    }

    /// <summary>
    /// 购买开始
    /// </summary>
    private void OnProductRequestBegin()
    {
#if UNITY_EDITOR
        Debug.Log("unity.OnProductRequestBegin");
#endif
    }

    /// <summary>
    /// 购买结束
    /// </summary>
    private void OnProductRequestEnd()
    {
#if UNITY_EDITOR
        Debug.Log("unity.OnProductRequestEnd");
#endif
    }

    /// <summary>
    /// 产品没有准备好
    /// </summary>
    private void OnProductsNotReady()
    {
#if UNITY_EDITOR
        Debug.LogError("unity.OnProductsNotReady");
#endif
    }
}
