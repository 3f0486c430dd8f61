/*
 * Keeps a tappable sprite locked until the player has the right to its item, and routes taps
 * accordingly. InitLock stores the item's type, index and store type, and when rights are missing
 * it adds a child named by lockName from the Lock prefab. A tap on an unlocked item passes the
 * SpriteTouch to onTouchItem. A locked tap records the item in the static cur fields, installs
 * this handle's interstitial callbacks and opens the mini store. The lock is removed when a
 * purchase covers the type or all items, or when the interstitial closes while the static fields
 * still name this item.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteTouch))]

public class SpriteTouchHandle : MonoBehaviour
{
    /// <summary>
    /// Stays -100 until InitLock runs; rights checks use whatever value is stored here.
    /// </summary>
    int itemIdx = -100;
    ItemType type;
    MiniStoreUI.StoreType storeType;
    private static string lockName = "[LOCK]"; 

    public UnityEngine.Events.UnityAction<SpriteTouch> onTouchItem;
    public static ItemType curItemType;



    /// <summary>
    /// Shared by all handles and set to the last locked item tapped, so only the matching handle
    /// unlocks when the interstitial closes.
    /// </summary>
    public static int curItemIdx = -100;
    UnityEngine.Events.UnityAction onInterstitialClosed;
    UnityEngine.Events.UnityAction onInterstitialLoadFailed;
    
    void Start()
    {
        var spriteTouch = GetComponent<SpriteTouch>();
        spriteTouch.onClick.AddListener(OnSpriteTouchClick);

        IapManager.instance.onPurchaseItemsSuccess += OnPurchaseItemSuccess;


        
        onInterstitialClosed = () =>
        {
            Debug.Log("GoogleMobileAdsScript.Instance().OnInterstitialClosed, this.type: " + this.type + ", this.itemIdx: " + this.itemIdx + ", curItemType: " + SpriteTouchHandle.curItemType + ", curItemIdx: " + SpriteTouchHandle.curItemIdx);
            // The ad script keeps the assigned callback, so this comparison keeps a handle from
            // unlocking an item it does not own; on a match, the item unlocks and the next
            // interstitial is requested.
            if (this.type == SpriteTouchHandle.curItemType && this.itemIdx == SpriteTouchHandle.curItemIdx)
            {
                UnLock();
                GoogleMobileAdsScript.Instance().RequestInterstitial();
            }
        };
        onInterstitialLoadFailed = () =>
        {
        };
    }

    void OnDestroy()
    {
        var spriteTouch = GetComponent<SpriteTouch>();
        // Clears every onClick listener on the SpriteTouch, not only this handle's.
        spriteTouch.onClick.RemoveAllListeners();

        IapManager.instance.onPurchaseItemsSuccess -= OnPurchaseItemSuccess;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPurchaseItemSuccess()
    {
        Debug.Log("SpriteTouchHandle.OnPurchaseItemSuccess");
        if (IapManager.instance.IsBuy(type) || IapManager.instance.IsBuy(ItemType.eAll))
        {
            UnLock();
        }
    }

    void UnLock()
    {
        Debug.Log("UnLock");
        // Finds the lock child by name and destroys it if present, then records the right so later
        // checks pass.
        Transform lockedTransform = this.transform.Find(lockName);
        if (lockedTransform != null && lockedTransform.gameObject != null)
        {
            Debug.Log("UnLock 2");
            Destroy(lockedTransform.gameObject);
        }
            
        IapManager.instance.SetRights(this.type, this.itemIdx);
    }

    public static GameObject lockPrefab;

    public void InitLock(ItemType type, int itemIdx, MiniStoreUI.StoreType storeType)
    {
        this.storeType = storeType;
        this.type = type;
        this.itemIdx = itemIdx;

        if (!IapManager.instance.CheckRights(type, itemIdx))
        {
            // The prefab is loaded once and cached in a static field shared by all handles.
            if (lockPrefab == null)
                lockPrefab = Resources.Load<GameObject>("Prefabs/Lock");
            Transform lockTransform = Instantiate(lockPrefab).GetComponent<Transform>();
            lockTransform.name = lockName;
            // Parented at local origin with unit scale, so the lock sits over the item.
            lockTransform.SetParent(this.transform);
            lockTransform.localScale = Vector3.one;
            lockTransform.localPosition = new Vector3(0f, 0f, 0f);
        }
    }

    public void OnSpriteTouchClick()
    {
        Debug.Log("OnSpriteTouchClick");
        if (IapManager.instance.CheckRights(type, itemIdx))
        {
            if (onTouchItem != null)
                onTouchItem(GetComponent<SpriteTouch>());
        }
        else
        {
            GameObject popupCanvas = GameObject.Find("PopupCanvas");
            if (popupCanvas != null)
            {
                // Può capitare che non ci sia la PopupCanvas perchè il prefab ShopBuilding risiede in una scena diversa.
                SpriteTouchHandle.curItemIdx = itemIdx;
                SpriteTouchHandle.curItemType = type;

                // Assignment replaces any callbacks installed by an earlier tap, so only this
                // handle's callbacks remain installed.
                GoogleMobileAdsScript.Instance().OnInterstitialClosed = onInterstitialClosed;
                GoogleMobileAdsScript.Instance().OnInterstitialLoadFailed = onInterstitialLoadFailed;

                UIManager.ShowMiniStoreUI(popupCanvas.transform, storeType);
            }
        }
    }

    private static UnityEngine.Events.UnityAction pq;
}
