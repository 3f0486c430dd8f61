/*
 * Store panel that shows store prices, labels the restore button, and forwards button presses to
 * IapManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreUI : MonoBehaviour {

    public Transform buyFull;
    public Transform buyComplexion;
    public Transform buySystem;

    public Text restoreText;
	
	protected void Init () 
	{
        // A price label is set only when IapManager returns a non-empty string; otherwise the text
        // already in the panel stays.
        string price = IapManager.instance.GetIAPPrice("IAPID_ALL");
        if(price.Length > 0)
        {
            buyFull.Find("Price/Text").GetComponent<Text>().text = price;
        }

        price = IapManager.instance.GetIAPPrice("IAPID_COMPLEXION");
        if (price.Length > 0)
        {
            buyComplexion.Find("Price/Text").GetComponent<Text>().text = price;
        }

        price = IapManager.instance.GetIAPPrice("IAPID_SYSTEM");
        if (price.Length > 0)
        {
            buySystem.Find("Price/Text").GetComponent<Text>().text = price;
        }

        if(restoreText != null)
        {
            restoreText.text = Localization.Instance.LocalizedString("Restore");
            restoreText.font = Localization.Instance.GetLangeuageFont();
        }

        // The screen stays locked for 2 seconds after the panel opens.
        UIManager.instance.LockScreen(2f);
    }
	
	/// <summary>
	/// The panel is destroyed after 0.5 seconds, and the screen is locked for the same span so no
	/// input arrives in between.
	/// </summary>
	public void OnCloseBtn(Button button) {
       ScheduleManager.Schedule(() =>
       {
           Destroy(this.gameObject);
       }, 0.5f, false);
       UIManager.instance.LockScreen(0.5f);
    }

    public void OnRestoreBtn(Button button){
        Debug.Log("restore");
        IapManager.instance.Restore();
    }
    public void OnBuyFullBtn(Button button) {
        Debug.Log("1.99");
        IapManager.instance.BuyAll();
    }

    public void OnBuySystemBtn(Button button) {
        Debug.Log("0.99");
        IapManager.instance.BuySystem();
    }

    public void OnBuyComplexionBtn(Button button) {
        Debug.Log("0.99");
        IapManager.instance.BuyComplexion();
    }

    
}
