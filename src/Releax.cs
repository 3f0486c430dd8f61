/*
 * Rest popup: every frame it shows GameManager's remaining rest seconds as minutes:seconds.
 * GameManager destroys it through ReleaxEnd, and its close button opens game settings under the
 * popup's parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Releax : MonoBehaviour

{
    #region 定义全局变量

    public Text relaxTime;

    #endregion

    #region Unity自带方法
    void Start()
    {

    }

    void Update()
    {
        relaxTime.text = TransformTimeStyle(GameManager.instance.GetRelaxReminTime().ToString());
    }

    #endregion

    #region 自定义方法

    private string TransformTimeStyle(string time)
    {
        // Whole minutes and leftover seconds, with the seconds padded to two digits. 125.7 gives 2
        // and 5, so "2:05"; -0.3 gives "0:00".
        float timeFloat = float.Parse(time);
        int minutes = (int)(timeFloat / 60);
        int seconds = (int)timeFloat % 60;
        if (seconds < 10)
        {
            return minutes + ":0" + seconds;
        }
        else
        {
            return minutes + ":" + seconds;
        }

    }

    public void ReleaxEnd()
    {
        Destroy(gameObject);
    }

    public void OnBtnClose(Button button)
    {
        UIManager.instance.ShowGameSetting(transform.parent);
    }
    #endregion
}
