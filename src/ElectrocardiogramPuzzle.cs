/*
 * Runs a matching puzzle in which one electrocardiogram line segment is hidden at random and the
 * player drags tool pieces onto it. A trigger-enter on a tool's child compares that tool's parent
 * name with the segment's parent name. On a match the tool snaps into place and is locked, a
 * looping sequence reveals the real segment, and onGameEnd fires. Dragging swaps the tool sprite
 * between a full-size image and its UI icon. When a tool tweens back, the wrong sound plays.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// 匹配
/// </summary>
public class ElectrocardiogramPuzzle : MonoBehaviour
{
    
    public Transform[] lineTool;
    public Transform line;

    public UnityAction<Transform> onGameEnd;
    // Use this for initialization
    void Start()
    {


        EventUtil.Instance().AddTriggerEvent(lineTool, Level.eInChild, OnTriggerEventEnter, null, null);
        EventUtil.Instance().AddSpriteDragAction(lineTool, Level.eInSelf, OnPrevBeginDrag, null, null, OnEndDrag);

        for (int i = 0; i < lineTool.Length; i++)
        {
            // A tool that tweens back after a drop plays the wrong sound.
            lineTool[i].GetComponent<SpriteDrag>().OnTweenBackAction += OnTweenBackAction;
        }
        // The integer Range excludes 3, so only "line1" or "line2" can become the gap.
        int index = Random.Range(1, 3);

        Transform target = line.Find("line"+index);
        // Hides the segment's sprite and turns on its mask and trigger, so only this segment can
        // accept a tool.
        target.GetComponent<SpriteRenderer>().enabled = false;
        target.Find("mask").gameObject.SetActive(true);
        target.Find("trigger").gameObject.SetActive(true);

        AudioPlayer.Instance.PlaySound("diogram", 1.0f, 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    private void OnTweenBackAction(SpriteDrag drag)
    {
        AudioPlayer.Instance.PlaySound("wrongpuzzle2", 1.0f, 0.0f);
    }

    #region 事件触发委托

    private void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
    {
        Debug.Log("OnTriggerEventEnter: " + other.name + ", te: " + te.name);
        // A match needs equal parent names, e.g. a tool under "line2" fits only the segment named
        // "line2".
        if (other.transform.parent.name == te.transform.parent.name)
        {
            AudioPlayer.Instance.PlaySound("rightpuzzle", 1.0f, 0.0f);
            // Snaps the tool onto the segment, then turns off both triggers, the drag and the
            // collider, so the match cannot fire again.
            te.transform.parent.position = other.transform.parent.position;
            te.gameObject.SetActive(false);
            other.gameObject.SetActive(false);
            te.GetComponentInParent<SpriteDrag>().enabled = false;
            te.GetComponentInParent<BoxCollider2D>().enabled = false;
             
             
            // The callback runs on each of the three loops, hiding the tool sprite and showing the
            // filled segment. OnComplete fires once, after the last loop.
            Sequence seq = DOTween.Sequence();
            seq.AppendCallback(() => { te.GetComponentInParent<SpriteRenderer>().DOFade(0,0);
                                           Transform filledLine = line.Find(other.transform.parent.name);
                                           filledLine.GetComponent<SpriteRenderer>().enabled = true;
                                           filledLine.Find("mask").gameObject.SetActive(false);
                                       });
            seq.SetLoops(3).OnComplete(() =>
            {
                if (onGameEnd != null) onGameEnd(transform);
            });
        }
        else
        {
        }
       
    }

    private void OnTriggerEventExit(TriggerEvent te, Collider2D other)
    {
        Debug.Log("OnTriggerExit");
    }

    private void OnTriggerEventStay(TriggerEvent te, Collider2D other)
    {
        Debug.Log("OnTriggerEventEnter: " + other.transform.parent.name + ", te: " + te.transform.parent.name);
    }


    #endregion

    #region 拖拽委托

    /// <summary>
    ///  拖拽开始前
    /// </summary>
    /// <param name="drag"></param>
    public void OnPrevBeginDrag(SpriteDrag drag)
    {
        // Substring(4, 1) takes the fifth character of the tool's name, e.g. "line2" gives "2" and
        // loads electrocardiogram_2; names shorter than five characters throw.
        drag.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level6/Electrocardiogram/electrocardiogram_" + drag.name.Substring(4, 1));
    }

    public void OnEndDrag(SpriteDrag drag)
    {
        // Restores the small UI tool icon, using the same fifth-character suffix.
        drag.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level6/Electrocardiogram/UI/Tool_electrocardiogram_" + drag.name.Substring(4, 1));
    }
    #endregion
}
