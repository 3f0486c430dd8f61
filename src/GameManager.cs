/*
 * Runs a play-and-rest cycle. Update adds frame time to a play counter until GameTime, then shows
 * a rest popup through UIManager and counts rest time until RelaxTime. After that it tells the
 * popup to end and restarts both counters. The setter methods replace these limits and restart the
 * counters, and GetRelaxReminTime supplies the countdown that the Releax popup displays.
 * OpenWebPage is a singleton created on first use: it declares functions linked into the native
 * app through DllImport("__Internal") and hands page opening to PluginManager's share plugin.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Runtime.InteropServices; //导出方法的引用类


public class OpenWebPage
{

    private static OpenWebPage _instance;

    [DllImport("__Internal")]
    static extern void _showWebPage(string str);

    [DllImport("__Internal")]
    static extern void _OpenURLInApplication(string str);

    [DllImport("__Internal")]
    static extern void _ViewINS();

    [DllImport("__Internal")]
    static extern void _ViewTwitter();

    [DllImport("__Internal")]
    static extern void _ViewYoutube();
    [DllImport("__Internal")]
    static extern void _ViewFaceBook();
    [DllImport("__Internal")]
    static extern void _ViewWeibo();

    /// <summary>
    /// Created on first access and reused on every later access.
    /// </summary>
    public static OpenWebPage instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new OpenWebPage();
            }
            return _instance;
        }
    }
    public void OpenUrlInApp(string url)
    {
        if (url == null)
        {
            return;
        }
    }
     /// <summary>
     /// A null url is ignored; any other url goes to PluginManager's share plugin.
     /// </summary>
     public void OpenPage(string url)
    {
        if (url == null)
        {
            return;
        }
        PluginManager.Instance.sharePlugin.OpenUrl(url);
    }

    public void OpenINS()
        {
        }


        public void OpenTwitter()
        {
        }

        public void OpenYoutube()
        {

        }

        public void OpenFacebook()
        {


        }

        public void OpenWeibo()
        {
        }
    }
public class GameManager : MonoBehaviour
{

    private bool isAfricaLock;
    private bool isEuropeLock;
    private bool isNorthamericaLock;

    /// <summary>
    /// Assigned in Awake, so it stays null until a GameManager object has awoken; the most recently
    /// awoken one wins.
    /// </summary>
    public static GameManager instance;

    #region KeepEye模式
    /// <summary>
    /// While true, Update drives the play/rest cycle; the mode starts switched on.
    /// </summary>
    private bool isKeepEyeMode = true;

    private float gametimer;
    private float relaxtimer;

    /// <summary>
    /// The rest popup currently shown, or null; a null value when the rest phase is running is what
    /// makes Update create the popup, once per cycle.
    /// </summary>
    private GameObject releax;


    /// <summary>
    /// Both limits are compared with sums of Time.deltaTime, so they are seconds: 3600 seconds of
    /// play, then 120 seconds of rest.
    /// </summary>
    private float GameTime = 60 * 60;
    private float RelaxTime = 60 * 2;
    #endregion

    #region Unity自带方法
    void Awake()
    {
        instance = this;
        // Keeps this manager and its timers alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
    }

    void Update()
    {
        if (isKeepEyeMode)
        {
            // The counters pick the phase: play until gametimer reaches GameTime, then rest until
            // relaxtimer reaches RelaxTime, then reset. With the defaults, rest begins after 3600
            // seconds of frames and lasts about 120 seconds.
            if (gametimer < GameTime)
            {
                gametimer += Time.deltaTime;
            }
            else if (relaxtimer < RelaxTime)
            {
                if (releax == null)
                {
                    GameObject canvas = GameObject.Find("PopupCanvas");
                    if (canvas == null)
                    {
                        canvas = GameObject.Find("Canvas");
                    }
                    releax = UIManager.instance.ShowReleax(canvas.transform);
                }
                relaxtimer += Time.deltaTime;
            }
            else
            {
                // Releax.ReleaxEnd destroys the popup, and clearing both counters and the
                // reference starts the next play period.
                releax.SendMessage("ReleaxEnd");
                gametimer = 0;
                relaxtimer = 0;
                releax = null;

            }
        }
        else
        {
            // With the mode switched off, a popup that is still referenced is told to end.
            if(releax!=null)
            {
                releax.SendMessage("ReleaxEnd");
            }
        }
        // On Android the back button arrives as Escape, and it quits the app.
        if (Input.GetKeyDown(KeyCode.Escape))//如果安卓系统点击返回按钮
        {
            {
                Application.Quit();
            }

        }
    }
    #endregion

    #region 自定义方法
    public bool GetAfricaLock()
    {
        return isAfricaLock;
    }

    public bool GetEuropeLock()
    {
        return isEuropeLock;
    }

    public bool GetNorthamericaLock()
    {
        return isNorthamericaLock;
    }

    /// <summary>
    /// Replaces the play limit in seconds and restarts play counting; rest progress is left as it
    /// is.
    /// </summary>
    public void SetGameTime(int time)
    {
        GameTime = time;
        gametimer = 0;
    }

    public void SetRelaxTime(int time)
    {
        RelaxTime = time;
        relaxtimer = 0;
    }

    /// <summary>
    /// Seconds of rest remaining. This equals RelaxTime before the rest phase starts and can go
    /// just below zero on the last rest frame, because relaxtimer can pass its limit by one frame's
    /// deltaTime.
    /// </summary>
    public float GetRelaxReminTime()
    {
        return RelaxTime - relaxtimer;
    }

    /// <summary>
    /// Switching the mode in either direction restarts both counters.
    /// </summary>
    public void OpenKeepEyeModel(bool isopen)
    {
        isKeepEyeMode = isopen;
        gametimer = 0;
        relaxtimer = 0;
    }
    #endregion
}
