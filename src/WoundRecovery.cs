/*
 * Runs a two-stage drag game in which BloodPlatelets and FibrousProtein pieces are dragged onto
 * slots whose parent has the same name. A landing is detected through the dragged piece's
 * "trigger" child, which fires OnTriggerEventEnter. The piece then tweens onto the slot, reveals
 * the slot's sprite, is sent back and adds one to its count. Ten blood platelets unlock dragging
 * of fibrous protein, and Update fires onGameEnd once both counts reach 10. The drag callbacks
 * swap the piece between a full sprite while dragging and a count sprite after release.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class WoundRecovery : MonoBehaviour
{
    //血小板数量
    public Transform bloodPlateletsNumber;
    //纤维蛋白数量
    public Transform fibrousProteinNumber;

    //两者碰到会拼接显示
    public Transform bloodPlatelets;
    public Transform fibrousProtein;

    //UI可拖出
    public Transform ui;

    /// <summary>
    /// Invoked once, with this transform, after both counts reach 10.
    /// </summary>
    public UnityAction<Transform> onGameEnd;

    /// <summary>
    /// Latch so onGameEnd fires only once; if onGameEnd is still null when the counts are met,
    /// Update keeps checking each frame and fires it once it is assigned.
    /// </summary>
    bool gameEnd;

    private int bloodPlateletsCount;
    private int fibrousProteinCount;
    // Use this for initialization
    void Start()
    {
        //绑定碰撞事件
        EventUtil.Instance().AddTriggerEvent(bloodPlatelets.Find("trigger").GetComponent<TriggerEvent>(), OnTriggerEventEnter, null, null);
        // Both pieces share one handler, which tells them apart by the name of the trigger's
        // parent.
        EventUtil.Instance().AddTriggerEvent(fibrousProtein.Find("trigger").GetComponent<TriggerEvent>(), OnTriggerEventEnter, null, null);
        //绑定拖拽事件
        EventUtil.Instance().AddSpriteDragAction(bloodPlatelets.GetComponent<SpriteDrag>(), OnPrevBeginDrag, null, null, OnEndDrag);
        bloodPlatelets.GetComponent<SpriteDrag>().OnTweenBackAction += OnTweenBack;
        EventUtil.Instance().AddSpriteDragAction(fibrousProtein.GetComponent<SpriteDrag>(), OnPrevBeginDrag, null, null, OnEndDrag);
        fibrousProtein.GetComponent<SpriteDrag>().OnTweenBackAction += OnTweenBack;



    }
    void Update()
    {
        bool showGameEnd = true;

        bloodPlateletsNumber.Find("Number").GetComponent<Text>().text = bloodPlateletsCount.ToString();
        if (bloodPlateletsCount < 10)
        {
            showGameEnd = false;
        }

        fibrousProteinNumber.Find("Number").GetComponent<Text>().text = fibrousProteinCount.ToString();
        if (fibrousProteinCount < 10)
        {
            showGameEnd = false;
        }


        // Example: blood 10 and fibrous 9 leave showGameEnd false; the tenth fibrous landing makes
        // it true on the next frame.
        if (showGameEnd && onGameEnd != null && !gameEnd)
        {
            gameEnd = true;
            onGameEnd(transform);
        }
    }

    //碰撞事件
    public void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
    {
        if (te.transform.parent != null)
        {
            Transform self = te.transform.parent;

            if (self.name == "BloodPlatelets")
            {
                if (other.transform.parent.name == "BloodPlatelets")
                {
                    AudioPlayer.Instance.PlaySound("cotton");

                    // The trigger and both colliders go off before the tween so one landing can't
                    // be counted twice and a filled slot takes no further pieces.
                    te.gameObject.SetActive(false);
                    other.GetComponent<BoxCollider2D>().enabled = false;
                    self.GetComponent<BoxCollider2D>().enabled = false;
                    self.GetComponent<SpriteDrag>().enabled = false;
                    self.transform.DOMove(other.transform.position, 0.5f).OnComplete(
                                () =>
                                {
                                    other.GetComponent<SpriteRenderer>().enabled = true;

                                    self.GetComponent<SpriteRenderer>().enabled = false;

                                    self.GetComponent<SpriteDrag>().BackPosition();


                                    bloodPlateletsCount++;

                                    // Example: the tenth landing makes the count 10, which unlocks
                                    // dragging of the fibrous protein piece for the second stage.
                                    if (bloodPlateletsCount >= 10)
                                    {
                                        fibrousProtein.GetComponent<SpriteDrag>().enabled = true;
                                    }
                                }
                            );
                }
            }

            else if (self.name == "FibrousProtein")
            {
                if (other.transform.parent.name == "FibrousProtein")
                {
                    AudioPlayer.Instance.PlaySound("cotton");

                    te.gameObject.SetActive(false);
                    other.GetComponent<BoxCollider2D>().enabled = false;
                    self.GetComponent<BoxCollider2D>().enabled = false;
                    self.GetComponent<SpriteDrag>().enabled = false;
                    self.transform.DOMove(other.transform.position, 0.5f).OnComplete(
                        () =>
                        {
                            other.GetComponent<SpriteRenderer>().enabled = true;

                            self.GetComponent<SpriteRenderer>().enabled = false;

                            self.GetComponent<SpriteDrag>().BackPosition();


                            fibrousProteinCount++;
                            if (fibrousProteinCount >= 10)
                            {
                                // Ten landings end the fibrous stage, so the piece stays locked
                                // from here on.
                                fibrousProtein.GetComponent<SpriteDrag>().enabled = false;
                            }
                        }
                    );
                }
            }

        }
    }

    //开始拖拽，和还原
    public void OnPrevBeginDrag(SpriteDrag sd)
    {
        sd.GetComponent<SpriteRenderer>().enabled = true;
        sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/3/" + sd.name);
    }

    //结束拖拽，变为数量
    public void OnEndDrag(SpriteDrag sd)
    {
        sd.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Level10/3/UI/" + sd.name + "_count");
    }

    //位移到初始位置隐藏
    public void OnTweenBack(SpriteDrag sd)
    {
        // Resets the piece for its next drag: hidden, draggable, with collider and trigger back
        // on. The count checks below come after this so that a finished stage stays locked despite
        // the re-enable.
        sd.GetComponent<SpriteRenderer>().enabled = false;
        sd.GetComponent<SpriteDrag>().enabled = true;
        sd.GetComponent<BoxCollider2D>().enabled = true;

        sd.transform.Find("trigger").gameObject.SetActive(true);


        if (bloodPlateletsCount >= 10)
        {
            bloodPlatelets.GetComponent<SpriteDrag>().enabled = false;
        }

        if (fibrousProteinCount >= 10)
        {
            fibrousProtein.GetComponent<SpriteDrag>().enabled = false;
        }

    }

}
