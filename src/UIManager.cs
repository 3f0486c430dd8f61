/*
 * Persistent singleton that opens shared UI screens, plays effects, changes scenes and blocks
 * input. Most Show methods load a prefab from Resources once into a static field, instantiate it
 * under the given canvas, reset its scale and zero its offsets so it fills the canvas, and do
 * nothing when the canvas is null. The parental gate and settings screens reuse one instance; the
 * others make a new copy per call. Scene changes go through ScheduleManager with a delay and pick
 * the scene from project.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIManager : MonoBehaviour {

    public static readonly float LevelUpTime = 2.0f;
    public static readonly float PeriodUpTime = 5.0f;

    private static UIManager _instance;
    /// <summary>
    /// Makes a new GameObject with a UIManager when none exists, also after the previous one was
    /// destroyed, since Unity's == treats destroyed objects as null.
    /// </summary>
    public static UIManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject();
                go.name = "UIManager";
                _instance = go.AddComponent<UIManager>();
                _instance.isAwakeInit = false;
            }

            return _instance;
        }
    }

    /// <summary>
    /// Chooses the scene names used by BackGameSelectScene and GoHomeScene.
    /// </summary>
    public Project project;

    private bool isAwakeInit = true;

    // Use this for initialization
    void Awake() {
        // A UIManager placed in a scene survives scene loads and becomes the instance, replacing
        // any earlier one.
        if (isAwakeInit) {
            DontDestroyOnLoad(this.gameObject);
            _instance = this;
        }
    }

    private void OpenScene(string sceneName, float delayTime = 0, bool syncOpen = false)
    {
        
    }

    /// <summary>
    /// 锁住屏幕的点击
    /// </summary>
    public void LockScreen(float unlockTime = -1)
    {
        // Input stays blocked until UnlockScreen when unlockTime is zero or less; a positive value
        // re-enables it after that many seconds.
        StartCoroutine(LockScreenCoroutine(unlockTime));
    }

    /// <summary>
    /// 解锁屏幕点击
    /// </summary>
    public void UnlockScreen()
    {
        StartCoroutine(UnlockScreenCoroutine(0));
    }

    /// <summary>
    /// Disables the EventSystem found by the name EventSystem after a 0.01 second wait, which stops
    /// all UI clicks; a positive unlockTime starts a second coroutine to turn it back on.
    /// </summary>
    public IEnumerator LockScreenCoroutine(float unlockTime)
    {
        yield return new WaitForSeconds(0.01f);
        GameObject go = GameObject.Find("EventSystem");
        EventSystem eventSystem = go.GetComponent<EventSystem>();
        eventSystem.enabled = false;

        if (unlockTime > 0)
        {
            StartCoroutine(UnlockScreenCoroutine(unlockTime));
        }

    }

    public IEnumerator UnlockScreenCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        GameObject go = GameObject.Find("EventSystem");
        EventSystem eventSystem = go.GetComponent<EventSystem>();
        // Turning it off before on makes the component run OnDisable and then OnEnable even if it
        // was already enabled.
        eventSystem.enabled = false;
        eventSystem.enabled = true;
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so the children keep their indices during the
    /// loop and every child present at the call is removed.
    /// </summary>
    public static void DestroyChildren(Transform transform)
    {
        Transform child = null;
        for (int i = 0, count = transform.childCount; i < count; ++i)
        {
            child = transform.GetChild(i);
            Destroy(child.gameObject);
        }
    }

    public void BackGameSelectScene(float delay = 0)
    {
        // The scene is chosen when the scheduled action runs, so a change to project before then
        // counts. Both puzzle projects share one select scene; any other project leaves the name
        // empty.
        ScheduleManager.Schedule(() => 
        {
            string sceneName = string.Empty;
            switch (this.project) {
                case Project.eProjectGirlPuzzle:
                    sceneName = "GameSelectPuzzle";
                    break;
                case Project.eProjectBoyPuzzle:
                    sceneName = "GameSelectPuzzle";
                    break;
                case Project.eProjectMiniGame:
                    sceneName = "GameSelect";
                    break;
                default:
                    break;
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        }, delay); 
    }

    public void GoHomeScene(float delay = 0)
    {
        // Same routing as BackGameSelectScene, using the home scenes.
        ScheduleManager.Schedule(() =>
        {
            string sceneName = string.Empty;
            switch (this.project)
            {
                case Project.eProjectGirlPuzzle:
                    sceneName = "HomePuzzle";
                    break;
                case Project.eProjectBoyPuzzle:
                    sceneName = "HomePuzzle";
                    break;
                case Project.eProjectMiniGame:
                    sceneName = "Home";
                    break;
                default:
                    break;
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
        }, delay);
    }

    /// <summary>
    /// Loads the prefab at path on every call, places it at a world position under parent, and
    /// starts its Particle2DSystem only when it does not start itself on awake.
    /// </summary>
    public void ShowParticle(Transform parent, Vector3 pos, string path)
    {
        Transform effect = Instantiate(Resources.Load<GameObject>(path)).transform;
        effect.parent = parent;
        effect.position = pos;
        Particle2DSystem system = effect.GetComponent<Particle2DSystem>();
        if (!system.playOnAwake)
        {
            system.Play();
        }
    }

    /// <summary>
    /// Unlike ShowParticle, pos is local to parent, and every ParticleSystem in the hierarchy not
    /// set to play on awake is started.
    /// </summary>
    public void ShowParticle3D(Transform parent, Vector3 pos, string path)
    {
        Transform effect = Instantiate(Resources.Load<GameObject>(path)).transform;
        effect.parent = parent;
        effect.localPosition = pos;
        ParticleSystem[] systems = effect.GetComponentsInChildren<ParticleSystem>();

        for (int i = 0; i < systems.Length; i++)
        {
            if (!systems[i].playOnAwake)
            {
                systems[i].Play();
            }
        }
    }

    static GameObject levelUpPrefab;
    /// <summary>
    /// Adds a LevelUp component when the prefab lacks one, then shows the given level.
    /// </summary>
    public void ShowLevelUpAnimation(Transform canvas, int level)
    {
        if (canvas != null)
        {
            if (levelUpPrefab == null)
            {
                levelUpPrefab = Resources.Load<GameObject>("Prefabs/LevelUp");
            }

            GameObject uiLevelUp = GameObject.Instantiate(levelUpPrefab);
            uiLevelUp.SetActive(true);
            uiLevelUp.transform.SetParent(canvas);
            uiLevelUp.transform.localScale = Vector3.one;
            // Zero offsets stretch the copy over canvas when the prefab's anchors stretch; the
            // other Show methods rely on the same step.
            uiLevelUp.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            uiLevelUp.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            LevelUp levelUp = uiLevelUp.GetComponent<LevelUp>();
            if (levelUp == null)
            {
                levelUp = uiLevelUp.AddComponent<LevelUp>();
            }
            levelUp.Show(level);
        }
    }

    static GameObject miniStorePrefab;
    static MiniStoreUI miniStoreUI;
    /// <summary>
    /// Static, unlike the other Show methods; adds MiniStoreUI when the prefab lacks it and opens
    /// it on the requested store type.
    /// </summary>
    public static void ShowMiniStoreUI(Transform canvas, MiniStoreUI.StoreType storeType)
    {
        if (canvas != null)
        {
            if (miniStorePrefab == null)
            {
                miniStorePrefab = Resources.Load<GameObject>("Prefabs/MiniStore");
            }

            GameObject ministore = GameObject.Instantiate(miniStorePrefab);
            ministore.SetActive(true);
            ministore.transform.SetParent(canvas);
            ministore.transform.localScale = Vector3.one;
            ministore.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            ministore.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            MiniStoreUI ui = ministore.GetComponent<MiniStoreUI>();
            if (ui == null)
            {
                ui = ministore.AddComponent<MiniStoreUI>();
            }
            ui.ShowStore(storeType);

            // Only the store opened last is kept, so CloseMiniStoreUI closes that one while it is open.
            miniStoreUI = ui;
        }
    }

    /// <summary>
    /// Closes through the store's own close handler, passing null as its argument.
    /// </summary>
    public void CloseMiniStoreUI()
    {
        if (miniStoreUI != null)
        {
            miniStoreUI.OnCloseBtn(null);
        }
    }

    static GameObject mainStorePrefab;
    /// <summary>
    /// Instance field, unlike the static miniStoreUI; holds the main store last opened through this
    /// manager so CloseMainStoreUI can close it.
    /// </summary>
    MainStoreUI mainStoreUI;
    public void ShowMainStoreUI(Transform canvas)
    {
        if (canvas != null)
        {
            if (mainStorePrefab == null)
            {
                mainStorePrefab = Resources.Load<GameObject>("Prefabs/MainStore");
            }

            GameObject mainstore = GameObject.Instantiate(mainStorePrefab);
            mainstore.SetActive(true);
            mainstore.transform.SetParent(canvas);
            mainstore.transform.localScale = Vector3.one;
            mainstore.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            mainstore.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            MainStoreUI ui = mainstore.GetComponent<MainStoreUI>();
            if (ui == null)
            {
                ui = mainstore.AddComponent<MainStoreUI>();
            }
            mainStoreUI = ui;
        }
    }

    public void CloseMainStoreUI()
    {
        if (mainStoreUI != null)
        {
            mainStoreUI.OnCloseBtn(null);
        }
    }

    /// <summary>
    /// parental gate
    /// </summary>
    static GameObject parentalGatePrefab;
    static GameObject parentalGate;
    /// <summary>
    /// Creates the gate once and reuses it, refreshing its text, moving it under the given canvas
    /// and stretching it on each call; returns the ParentalGate of the kept object.
    /// </summary>
    public ParentalGate ShowParentalGate(Transform canvas)
    {
        if (canvas != null)
        {
            if (parentalGatePrefab == null)
            {
                parentalGatePrefab = Resources.Load<GameObject>("Prefabs/ParentalGate");
            }


            if (parentalGate == null) {
                parentalGate = GameObject.Instantiate(parentalGatePrefab);
            }
            parentalGate.SetActive(true);
            parentalGate.GetComponent<ParentalGate>().RefreshText();
            parentalGate.transform.SetParent(canvas);
            parentalGate.transform.localScale = Vector3.one;
            parentalGate.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            parentalGate.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
        return parentalGate.GetComponent<ParentalGate>();
    }
    static GameObject settingPrefab;
    static GameObject settingInst;
    /// <summary>
    /// Reuses one settings object; each call shows its setting child and hides its number child, so
    /// it opens on the setting view, then refreshes its text and moves it under canvas.
    /// </summary>
    public void ShowGameSetting(Transform canvas)
    {
        if (canvas != null)
        {
            if (settingPrefab == null)
            {
                settingPrefab = Resources.Load<GameObject>("UIPrefab/GameSetting");
            }

            if (settingInst == null)
            {
                settingInst = GameObject.Instantiate(settingPrefab);
            }
            settingInst.transform.Find("setting").gameObject.SetActive(true);
            settingInst.transform.Find("number").gameObject.SetActive(false);
            settingInst.SetActive(true);
            settingInst.GetComponent<GameSettingCon>().RefreshText();
            settingInst.transform.SetParent(canvas);
            settingInst.transform.localScale = Vector3.one;
            settingInst.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            settingInst.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }

    static GameObject releaxPrefab;
    /// <summary>
    /// Returns the new copy so the caller can use it, or null when canvas is null.
    /// </summary>
    public GameObject ShowReleax(Transform canvas)
    {
        if (canvas != null) {
            if (releaxPrefab == null)
            {
                releaxPrefab = Resources.Load<GameObject>("Prefabs/Releax/Releax");
            }

            GameObject releax = GameObject.Instantiate(releaxPrefab);
            releax.SetActive(true);
            releax.transform.SetParent(canvas);
            releax.transform.localScale = Vector3.one;
            releax.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            releax.GetComponent<RectTransform>().offsetMin = Vector2.zero;
            return releax;
        }
        return null;
    }

    static GameObject EvalutePrefab;
    /// <summary>
    /// Names the copy, puts its anchored position at zero and stretches it over canvas;
    /// ShowExchangePage, ShowAboutPage and ShowADPage follow the same steps with their own prefab
    /// and name.
    /// </summary>
    public void ShowEvalute(Transform canvas)
    {
        if (canvas != null)
        {
            if (EvalutePrefab == null)
            {
                EvalutePrefab = Resources.Load<GameObject>("UIPrefab/UI_EvalutePage");
            }

            GameObject evalutePage = Instantiate(EvalutePrefab);
            evalutePage.name = "Evalute";
            evalutePage.SetActive(true);
            evalutePage.transform.SetParent(canvas);
            evalutePage.transform.localScale = Vector3.one;
            evalutePage.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            evalutePage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            evalutePage.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }

    static GameObject ExchangePrefab;
    public void ShowExchangePage(Transform canvas)
    {
        if (canvas != null)
        {
            if (ExchangePrefab == null)
            {
                ExchangePrefab = Resources.Load<GameObject>("UIPrefab/UI_Exchange");
            }

            GameObject exchangePage = Instantiate(ExchangePrefab);
            exchangePage.name = "UI_Exchange";
            exchangePage.SetActive(true);
            exchangePage.transform.SetParent(canvas);
            exchangePage.transform.localScale = Vector3.one;
            exchangePage.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            exchangePage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            exchangePage.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }

    static GameObject AboutPagePrefab;
    public void ShowAboutPage(Transform canvas)
    {
        if (canvas != null)
        {
            if (AboutPagePrefab == null)
            {
                AboutPagePrefab = Resources.Load<GameObject>("UIPrefab/UI_AboutUs");
            }

            GameObject aboutPage = Instantiate(AboutPagePrefab);
            aboutPage.name = "AboutUs";
            aboutPage.SetActive(true);
            aboutPage.transform.SetParent(canvas);
            aboutPage.transform.localScale = Vector3.one;
            aboutPage.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            aboutPage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            aboutPage.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }

    
    static GameObject ADshowPrefab;


    public void ShowADPage(Transform canvas)
    {
        if (canvas != null)
        {
            if (ADshowPrefab == null)
            {
                ADshowPrefab = Resources.Load<GameObject>("UIPrefab/UI_ADtip");
            }

            GameObject adPage = Instantiate(ADshowPrefab);
            adPage.name = "ADTip";
            adPage.SetActive(true);
            adPage.transform.SetParent(canvas);
            adPage.transform.localScale = Vector3.one;
            adPage.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            adPage.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            adPage.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        }
    }

    static GameObject noAdsPrefab;
    /// <summary>
    /// Returns the new dialog, or null when no canvas is given.
    /// </summary>
    public GameObject ShowNoAds(Transform canvas)
    {
        if (canvas != null)
        {
            if (noAdsPrefab == null)
            {
                noAdsPrefab = Resources.Load<GameObject>("Prefabs/NoAdsDialog");
            }

            GameObject dialog = GameObject.Instantiate(noAdsPrefab);
            dialog.SetActive(true);
            dialog.transform.SetParent(canvas);
            dialog.transform.localScale = Vector3.one;
            dialog.GetComponent<RectTransform>().offsetMax = Vector2.zero;
            dialog.GetComponent<RectTransform>().offsetMin = Vector2.zero;

            return dialog;
        }
        return null;
    }

}
