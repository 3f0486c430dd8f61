/*
 * Contact panel. The WeChat button appears only when IapManager's "wechat" switch is on. Pressing
 * it copies a name to the clipboard and shows the "bg1" layer, whose confirm button opens WeChat
 * through IapManager and whose close button hides the layer again. Phone opens a tel URL, and quit
 * destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_AboutUs : MonoBehaviour
    {
    #region 定义全局变量
    #endregion

    #region Unity自带方法
    void Start()
    {
        Transform wechatButton = transform.Find("btn_wechat");
        // Visibility is decided once, in Start.
        bool show = IapManager.instance.SwitchState("wechat");
        wechatButton.gameObject.SetActive(show);
    }


        #endregion

        #region 自定义方法
    public void WeChatBrnClick(Button button)
    {

        AudioPlayer.Instance.PlayUIButtonSound();
        IapManager.instance.CopyToClip("Demo-Studio");
        Transform bg = transform.Find("bg1");

        // The "bg1" child stays hidden until this point; CloseBgClick hides it again.
        bg.gameObject.SetActive(true);

    }

    public void PhoneBrnClick(Button button)
    {

        AudioPlayer.Instance.PlayUIButtonSound();
        string tel = "0000-00000000";
        Application.OpenURL("tel://" + tel);
    }

    public void MailBrnClick(Button button)
    {
        AudioPlayer.Instance.PlayUIButtonSound();
    }

    public void QuitBrnClick(Button button)
        {
            AudioPlayer.Instance.PlayUIButtonSound();
            Destroy(gameObject);

        }

    public void ConfirmBtnClick(Button button)
    {

        AudioPlayer.Instance.PlayUIButtonSound();
        IapManager.instance.GoWechat();

    }

 
    public void CloseBgClick(Button button)
    {

        AudioPlayer.Instance.PlayUIButtonSound();
        Transform bg = transform.Find("bg1");

        bg.gameObject.SetActive(false);
    }
    #endregion
}
