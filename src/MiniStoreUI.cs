/*
 * In-game store panel that shows either the complexion or the system offer, can replace itself
 * with the main store, and offers a free unlock through an interstitial ad. Init from the base
 * store runs in both Awake and Start. When no interstitial can be shown, the attached
 * MessageDialog displays the localized "NoAds" text instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniStoreUI : StoreUI
{
    public enum StoreType
    {
        eUnknow,
        eComplexion,
        eSystem,
    }
    //-------------------------------
    private static GameObject shoppingPrefab = null;
    public MessageDialog noAdDialog;
	//-------------------------------

	void Awake()
    {
        Init();
	}
	
	void Start()
	{
        Init();
	}

	public void ShowStore(StoreType storeType)
	{
        switch (storeType)
        {
            case StoreType.eComplexion:
                buyComplexion.gameObject.SetActive(true);
                buySystem.gameObject.SetActive(false);
                break;
            case StoreType.eSystem:
                buyComplexion.gameObject.SetActive(false);
                buySystem.gameObject.SetActive(true);
                break;
            // eUnknow or any other value leaves both offers as they are.
            default:
                break;
        }
	}

	//-------------------------------------------
    public void OnMainShopBtn(Button button)
    {
        // The screen stays locked for the same half second the swap is scheduled with.
        UIManager.instance.LockScreen(0.5f);
        ScheduleManager.Schedule(() =>
            {
                if (shoppingPrefab == null)
                {
                    shoppingPrefab = Resources.Load<GameObject>("Prefabs/MainStore");
                }

                GameObject mainStore = Instantiate(shoppingPrefab);

                // The main store takes this panel's parent, and the zero offsets below stretch it
                // to fill that parent.
                mainStore.transform.SetParent(this.transform.parent);
                mainStore.transform.localScale = Vector3.one;

                MainStoreUI script = mainStore.GetComponent<MainStoreUI>();
                // A MainStoreUI is added when the prefab lacks one.
                if (script == null)
                {
                    mainStore.AddComponent<MainStoreUI>();
                }
                mainStore.gameObject.SetActive(true);

                mainStore.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                mainStore.GetComponent<RectTransform>().offsetMin = Vector2.zero;

                // This panel is destroyed once the main store has replaced it.
                Destroy(this.gameObject);
            }, 0.5f, false, 1f);
    }

    public void OnGetitFreeBtn(Button button)
    {
        if(GoogleMobileAdsScript.Instance().ShowInterstitial())
        {
        }
        else
        {
            noAdDialog.Show(Localization.Instance.LocalizedString("NoAds"));
            Debug.Log("No Interstitial ads to show");
        }
    }
}
