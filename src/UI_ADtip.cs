/*
 * Dismissible tip panel; its quit button plays the button sound and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ADtip : MonoBehaviour

{
    #region 定义全局变量
    #endregion

    #region Unity自带方法
    void Start()
    {

    }

    #endregion

    #region 自定义方法
    public void QuitBtnClick(Button button)
    {
        AudioManager.Instance.PlaySoundEffect("button", 1, 0);
        Destroy(gameObject);
    }
    #endregion
}
