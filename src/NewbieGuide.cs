/*
 * Shows a tutorial hand. One guide object is instantiated from a prefab loaded from Resources,
 * attached under a target transform, and its "finger" child is tweened back and forth forever with
 * DOTween, either to show a tap (Touch) or a drag (Drag). A scene-placed component loads the
 * prefab and keeps itself across scenes in Awake; the instance property otherwise creates a
 * GameObject that carries this component. Whether the tutorial has been completed is stored as a
 * PlayerPrefs flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewbieGuide : MonoBehaviour

{
    #region 定义全局变量

    /// <summary>
    /// Static, so it is loaded once by Awake and shared by every instance.
    /// </summary>
    public static GameObject newbieGuidePrefab = null;

    private Transform finger;
    private Transform clickEffect;
    /// <summary>
    /// The single guide object that every Touch and Drag reuses, created when first needed.
    /// </summary>
    private static GameObject newbieGuide;
    private static NewbieGuide _instance;

    /// <summary>
    /// When no instance exists yet, adds this component to a new GameObject and marks it with
    /// isAwakeInit set to false.
    /// </summary>
    public static NewbieGuide instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject();
                go.name = "UIManager";
                _instance = go.AddComponent<NewbieGuide>();
                _instance.isAwakeInit = false;
            }
            return _instance;
        }
    }

    private bool isAwakeInit = true;

    #endregion

    #region Unity自带方法

    void Awake()
    {
        if (isAwakeInit)
        {
            DontDestroyOnLoad(gameObject);
            _instance = this;

            if (newbieGuidePrefab == null)
            {
                newbieGuidePrefab =
                    Resources.Load<GameObject>("Prefabs/NewbieGuide/NewbieGuide");
            }
        }
    }

    void Start()
    {
        // These look under this object's own transform; Touch and Drag later replace them with
        // children of the instantiated guide.
        finger = transform.Find("finger");
        clickEffect = transform.Find("click");
    }

    void Update()
    {
    }

    #endregion

    #region 自定义方法

    /// <summary>
    /// Needs newbieGuidePrefab to be loaded already, which Awake does.
    /// </summary>
    void CreateNewbieGuide()
    {
        if (newbieGuide == null)
        {
            newbieGuide = GameObject.Instantiate(newbieGuidePrefab);
        }
    }

    /// <summary>
    /// Puts the guide at pos in parent's local space and moves the finger to finger.position plus
    /// the delta and back every half second, forever. With the defaults, the finger dips 0.1 units
    /// down and returns.
    /// </summary>
    public void Touch(Transform parent, Vector3 pos,float deltaX=0,float deltaY=-0.1f,float deltaZ=0)
    {
        CreateNewbieGuide();
        // The finger of an earlier Touch or Drag goes back to where its endless tween started; that
        // tween is killed below.
        newbieGuide.transform.Find("finger").DORewind();
        newbieGuide.transform.parent = parent;
        // Assigning transform.parent keeps the world scale, so localScale is set back to one to
        // take on the new parent's scale.
        newbieGuide.transform.localScale = Vector3.one;
        newbieGuide.transform.localPosition = pos;
        finger = newbieGuide.transform.Find("finger");
        clickEffect = newbieGuide.transform.Find("click");
        clickEffect.gameObject.SetActive(false);
        finger.gameObject.SetActive(true);
        // Killing old tweens first leaves a single loop driving the finger.
        finger.DOKill();
        // DOMove works in world positions, so the delta is measured in world units.
        finger.DOMove(finger.position + new Vector3(deltaX, deltaY, deltaZ), 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void Drag(Transform parent, Vector3 pos, Vector3 to)
    {
        CreateNewbieGuide();
        newbieGuide.transform.Find("finger").DORewind();

        newbieGuide.transform.parent = parent;
        newbieGuide.transform.localScale = Vector3.one;
        finger = newbieGuide.transform.Find("finger");
        // Half of the finger texture's pixel width and height, divided by 100. A 200×160 texture
        // gives 1 and 0.8.
        float deltaX = finger.GetComponent<SpriteRenderer>().sprite.texture.width / 2f / 100f;
        float deltaY = finger.GetComponent<SpriteRenderer>().sprite.texture.height / 2f / 100f;
        // The start point is shifted right by deltaX and down by deltaY, and the target gets the
        // same shift, so both ends of the drag are offset alike.
        newbieGuide.transform.localPosition = pos + new Vector3(deltaX, -deltaY, 0);
        // DOMove treats to as a world position, while pos was applied as local to parent.
        to += new Vector3(deltaX, -deltaY, 0);
        clickEffect = newbieGuide.transform.Find("click");
        clickEffect.gameObject.SetActive(false);
        finger.gameObject.SetActive(true);
        finger.DOKill();
        // Each leg takes one second, yoyo, looping forever.
        finger.DOMove(to, 1).SetLoops(-1, LoopType.Yoyo);
    }

    public void HideFinger()
    {
        // Hides only the finger, until the next Touch or Drag; the guide object stays in place.
        if(newbieGuide!=null)
        {
            newbieGuide.transform.Find("finger").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A missing key reads as 0, so this returns false until CloseNewbieGuided stores 1.
    /// </summary>
    public bool IsNewbieGuided()
    {
        int newbieGuided = PlayerPrefs.GetInt("NewbieGuided");
        return newbieGuided > 0 ? true : false;
    }

    public void CloseNewbieGuided()
    {
        PlayerPrefs.SetInt("NewbieGuided", 1);
        // Save writes the flag at once instead of waiting for the app to quit.
        PlayerPrefs.Save();
    }
    #endregion
}
