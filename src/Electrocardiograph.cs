/*
 * Drives a drag-to-link step in which each stethoscope tool is dragged until its trigger touches
 * the circle with the same digit, and then snaps onto the child of stethoscope that has its name.
 * A drag that tweens back plays a wrong sound. Once every tool is linked, Stat1 in statsBar pops
 * in and onStepEnd is raised with this object's transform.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Electrocardiograph : MonoBehaviour {

    public Transform statsBar;

    public Transform[] stethoscopeTool;//听诊器连接   
    int linkNumber = 0;

    public Transform stethoscope;

    public UnityAction<Transform> onStepEnd;

    // Use this for initialization
    void Start () {

        EventUtil.Instance().AddTriggerEvent(stethoscopeTool,Level.eInChild,OnTriggerEventEnter,null,null);
        for(int i=0; i < stethoscopeTool.Length; i++)
        {
            stethoscopeTool[i].GetComponent<SpriteDrag>().OnTweenBackAction += OnTweenBackAction;
        }
    }

    // Update is called once per frame
    void Update () {
    }
    void OnTweenBackAction(SpriteDrag drag)
    {
        AudioPlayer.Instance.PlaySound("wrongpuzzle2", 1, 0);
    }
    #region 滑动组件响应
    /// <summary>
    /// 找到标靶游戏结束回调
    /// </summary>
    /// <param name="te"></param>
    /// <param name="other"></param>
    void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
    {
        Debug.Log("OnTriggerEventEnter: " + other.name+", te: "+ te.name);
        // Both triggers sit on child objects, so the names that are compared come from their
        // parents.
        Transform drag = te.transform.parent;
        Transform target = other.transform.parent;

        if(target.name.Contains("circle")&& drag.name.Contains("stethoscope"))
        {
            // The digit right after each prefix is compared: "circle" is six characters and
            // "stethoscope" eleven, so circle2 and stethoscope2 match. Only one digit is read, and
            // a non-digit in that position makes int.Parse throw.
            if(int.Parse(target.name.Substring(6, 1))==int.Parse(drag.name.Substring(11,1)))
            {
                Debug.Log("Match");
                te.gameObject.SetActive(false);
                other.gameObject.SetActive(false);

                // Turning off dragging and the collider keeps a linked tool from being moved or
                // from triggering again.
                drag.GetComponent<SpriteDrag>().enabled = false;
                drag.GetComponent<BoxCollider2D>().enabled = false;
                AudioPlayer.Instance.PlaySound("rightpuzzle", 1, 0);
                Transform tool = stethoscope.Find(drag.name);
                drag.DOMove(tool.position, 0.5f).OnComplete(() =>
                {
                    // A link counts only when the snap tween finishes, so Stat1 appears after the
                    // last tool has arrived.
                    linkNumber++;
                    if (linkNumber >= stethoscopeTool.Length)
                    {
                        Transform stat = statsBar.transform.Find("Stat1");
                        stat.gameObject.SetActive(true);
                        stat.transform.localScale = Vector3.zero;
                        stat.DOScale(Vector3.one, 0.5f).OnComplete(() =>
                        {
                            if (onStepEnd != null)
                            {
                                onStepEnd(this.transform);
                            }

                        });
                    }
                });
            }

        }


    }

    #endregion

}
