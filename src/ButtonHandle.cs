using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The required Button and UILock components let the GetComponent calls below find both on this
/// object.
/// </summary>
[RequireComponent (typeof(Button))]
[RequireComponent (typeof(UILock))]
public class ButtonHandle : MonoBehaviour {

	public bool needParentalGate = false;
	/// <summary>
	/// Called with this Button only when UILock reports unlocked; if nothing is subscribed, an
	/// unlocked click does nothing.
	/// </summary>
	public UnityAction<Button> onClickButton;
	private ParentalGate parentalGate;

	void Start () {
		Button button =  GetComponent <Button> ();
		// All click handling goes through OnBtnClick, registered once here.
		button.onClick.AddListener(OnBtnClick);
	}

	void Update () {
		
	}

	/// <summary>
	/// When locked and unlockByAds is set, a reward ad or the ad page is shown only if both
	/// IncludeAd and the "incentive_ad_2" switch are true; otherwise a toast appears. When locked
	/// without ads, the "pay_estimate" switch decides between opening the main store and showing a
	/// hint.
	/// </summary>
	private void HandleButtonEvent () {
		if ( ! GetComponent<UILock>().Locked()) {
			if (onClickButton != null) {
				onClickButton (GetComponent<Button>());
			}
		} else {
            UILock uilock = GetComponent<UILock>();
            if (uilock.unlockByAds)
            {
                if (ADManager.instance.IncludeAd())
                {
                    Debug.Log("rh: incentive_ad_2");
                    if (IapManager.instance.SwitchState("incentive_ad_2"))
                    {
                        if (ADManager.instance.HasRewardAd("free"))
                        {
                            ADManager.instance.showRewardAd("free");
                        }
                        else
                        {
                            UIManager.instance.ShowADPage(GameObject.Find("Canvas").transform);
                        }
                    }
                    else
                    {
                        SSCInternalAdapter.getInstance().makeToast("该模块暂未开放");
                    }
                }
                else
                {
                    SSCInternalAdapter.getInstance().makeToast("该模块暂未开放");
                }
            }
            else if (IapManager.instance.SwitchState("pay_estimate"))
			{
				GameObject popCanvas = GetPopCanvas();
				// UILock.Active is called before the main store opens on the popup canvas.
				GetComponent<UILock>().Active();
				UIManager.instance.ShowMainStoreUI(popCanvas.transform);
			}
			else
			{
                PluginManager.Instance.ShowHint("该计费暂不可用");
            }
        }
	}

	private void OnBtnClick () {
		Debug.Log ("OnBtnClick");
		// A locked button behind the gate opens the parental gate instead of the ad or store
		// paths; an unlocked one still goes straight to HandleButtonEvent.
		if (needParentalGate) {
			if (GetComponent<UILock>().Locked()) {
				ShowParentalGate();
			} else {
				HandleButtonEvent();
			}
		} else {
			HandleButtonEvent();
		}
	}

	private GameObject GetPopCanvas () {
		GameObject canvas = GameObject.Find ("PopupCanvas");
		if (canvas == null) {
			// Falls back to the nearest parent Canvas when no object named PopupCanvas exists.
			canvas = GetComponentInParent<Canvas>().gameObject;
		}
		return canvas;
	}

	public void ShowParentalGate() {
		GameObject popCanvas = GetPopCanvas();
		// Kept in a field so that both response handlers can unsubscribe from this gate instance
		// and destroy it.
		parentalGate = UIManager.instance.ShowParentalGate(popCanvas.transform);
		parentalGate.onParentAgree += OnParentAgree;
		parentalGate.onParentNotAgree += OnParentNotAgree;
	}

	private void OnParentAgree () {
		GameObject popCanvas = GetPopCanvas();
		// Agreement opens the mini store for the lock's storeType.
		UIManager.ShowMiniStoreUI(popCanvas.transform, GetComponent<UILock>().storeType);
		parentalGate.onParentAgree -= OnParentAgree;
		parentalGate.onParentNotAgree -= OnParentNotAgree;
		Destroy (parentalGate.gameObject);
	}

	private void OnParentNotAgree () {
		parentalGate.onParentAgree -= OnParentAgree;
		parentalGate.onParentNotAgree -= OnParentNotAgree;
		Destroy (parentalGate.gameObject);
	}
}
