/*
 * Redemption-code panel: confirm reads the text from the "InputField" child and passes it to
 * IapManager.UseRedemptionCode, and quit destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Exchange : MonoBehaviour

{
    #region 定义全局变量
    #endregion

    #region Unity自带方法
    void Start()
    {

    }

    void Update()
    {

    }


    #endregion

    #region 自定义方法
    public void QuitBrnClick(Button button)
    {
        AudioPlayer.Instance.PlayUIButtonSound();
        Destroy(gameObject);

    }

    public void ConfirmBtnClick(Button button)
    {
        // The text goes on as typed, including an empty string.
        string code = transform.Find("InputField").transform.GetComponent<InputField>().text;
        IapManager.instance.UseRedemptionCode(code);

    }
    #endregion
}
