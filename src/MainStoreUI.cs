/*
 * Main store screen that fills the info text with the no-ad amount and the no-ads price, then runs
 * the base store Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainStoreUI : StoreUI
{
    //-------------------------------
    public Transform noADs;
    public Transform restore;
    //-------------------------------


    void Awake()
	{
	}
	
    void Start()
    {
        transform.Find("txt_info").GetComponent<Text>().text = "付费" + ADManager.instance.GetNoAdAmount().ToString() + "元移除强制广告";
        // The info text shows only when ads are removed and ShowAdTip also returns true; otherwise
        // it stays hidden.
        if (ADManager.instance.AdRemoved())
        {
            if (ADManager.instance.ShowAdTip())
            {
                transform.Find("txt_info").gameObject.SetActive(true);
            }
            else
            {
                transform.Find("txt_info").gameObject.SetActive(false);
            }
        }
        else
        {
            transform.Find("txt_info").gameObject.SetActive(false);
        }

        // The price text comes from the in-app purchase entry with the id IAPID_NO_ADS.
        noADs.Find("Price").GetComponent<Text>().text = IapManager.instance.GetIAPPrice("IAPID_NO_ADS");
		Init();
	}

    //------------------------------------

    public void OnNoADsBtn(Button button)
    {
        Debug.Log("099");
        // Purchase handling is left entirely to IapManager.
        IapManager.instance.BuyADs();
    }
}
