/*
 * Runs a drag puzzle in which a red blood sprite is brought to a randomly chosen organ that needs
 * oxygen, and a purple blood sprite is then brought to the lung. Trigger-enter events from the
 * children of both blood sprites go to OnTriggerEventEnter. It branches on the name of the touched
 * collider ("in", "out" or "frontIn") and on that collider's parent. Reaching the chosen organ
 * shows the first stat and spawns purple blood at the organ's "out" point. Reaching the lung shows
 * the second stat and raises onGameEnd. Touching the heart changes which layers the red blood's
 * drag raycast may hit, and its sorting order.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;
public class BloodOxygen : MonoBehaviour
{

    public Transform statBar;
    public Transform redBlood, purpleBlood;

    public Transform[] organs;
    /// <summary>
    /// Set by the scheduled callback in Start; until then it is null, so no "in" trigger can match
    /// it.
    /// </summary>
    private Transform o2NeedOrgan;

    public Transform lung;
    public Transform heart;
    public Transform bloodVessel;

    /// <summary>
    /// Raised with this transform once blood reaches the lung, only if a listener is attached.
    /// </summary>
    public UnityAction<Transform> onGameEnd;
    // Use this for initialization
    void Start()
    {
        // Both blood sprites share the same handlers; te's parent tells which blood made contact.
        EventUtil.Instance().AddTriggerEvent(redBlood, Level.eInChild, OnTriggerEventEnter, OnTriggerEventStay, OnTriggerEventExit);

        EventUtil.Instance().AddTriggerEvent(purpleBlood, Level.eInChild, OnTriggerEventEnter, OnTriggerEventStay, OnTriggerEventExit);
        // The scheduled callback picks the target organ with an integer Range, which excludes its
        // upper bound (e.g. 3 organs give index 0, 1 or 2), and shows that organ's "pop" bubble.
        ScheduleManager.Schedule(() => {
            int random = UnityEngine.Random.Range(0, organs.Length);
            o2NeedOrgan = organs[random];
            o2NeedOrgan.Find("pop").gameObject.SetActive(true);

            AudioPlayer.Instance.PlaySound("bubble", 1.0f, 0.0f);
        }, 1.0f, false, 1.0f);


        redBlood.gameObject.SetActive(true);
        // Starts the red blood at zero scale so it pops in to full size over 0.3 seconds.
        redBlood.transform.localScale = Vector3.zero;
        redBlood.DOScale(Vector3.one, 0.3f);

        // Draws the red blood one order above vessel segment "red1", so it shows over that part of
        // the path.
        SetRedBloodOrder(bloodVessel.Find("red1").GetComponent<SpriteRenderer>().sortingOrder + 1);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
    {
        Debug.Log("OnTriggerEventEnter: " + other.transform.parent.name);
        Debug.Log("te: " + te.transform.parent.name);
        if (other.transform.parent.name != "BloodVessel")
        {
            if (other.transform.name == "in")
            {
                if (other.transform.parent == o2NeedOrgan)
                {
                    AudioPlayer.Instance.StopMusicByPath("walk");
                    AudioPlayer.Instance.PlaySound("rightpuzzle", 1.0f, 0.0f);
                    // The trigger sits on a child, so its parent is the blood sprite itself.
                    Transform blood = te.transform.parent;
                    // Disables SpriteFollow on the blood, then fades every sprite in it to zero
                    // alpha over one second.
                    blood.GetComponent<SpriteFollow>().enabled = false;
                    SpriteRenderer[] srs = blood.GetComponentsInChildren<SpriteRenderer>();
                    for (int i = 0; i < srs.Length; i++)
                    {
                        srs[i].DOFade(0, 1);
                    }
                    UIManager.instance.ShowParticle(transform, Vector3.zero, "Particle/Prefab/InLevel");
                    // After the fade the blood is hidden, and the "pop" bubble moves from the
                    // organ to the lung. The purple blood then appears at the organ's "out" point
                    // and scales up.
                    ScheduleManager.Schedule(() => {
                        blood.gameObject.SetActive(false);
                        statBar.Find("Stat1").gameObject.SetActive(true);
                        o2NeedOrgan.Find("pop").gameObject.SetActive(false);
                        lung.Find("pop").gameObject.SetActive(true);
                        purpleBlood.transform.position = o2NeedOrgan.Find("out").position;
                        purpleBlood.gameObject.SetActive(true);
                        purpleBlood.DOScale(Vector3.one, 0.3f);
                    },1.5f , false , 1.0f);

                }
                else if (other.transform.parent == lung)
                {
                    AudioPlayer.Instance.StopMusicByPath("walk");
                    AudioPlayer.Instance.PlaySound("rightpuzzle", 1.0f, 0.0f);
                    Transform blood = te.transform.parent;
                    blood.GetComponent<SpriteFollow>().enabled = false;
                    SpriteRenderer[] srs = blood.GetComponentsInChildren<SpriteRenderer>();
                    for (int i = 0; i < srs.Length; i++)
                    {
                        srs[i].DOFade(0, 1);
                    }
                    // Hides the blood, shows the second stat and clears the lung bubble before
                    // ending the game.
                    ScheduleManager.Schedule(() => {
                        blood.gameObject.SetActive(false);
                        statBar.Find("Stat2").gameObject.SetActive(true);
                        lung.Find("pop").gameObject.SetActive(false);
                        if (onGameEnd != null) onGameEnd(transform);
                    }, 1.5f, false, 1.0f);
                }
                else if(other.transform.parent == heart)
                {
                    // Shift binds tighter than |, so the mask holds both the PulmonaryArtery and
                    // the Artery layer bits.
                    redBlood.GetComponent<SpriteFollow>().dragRayCastMask = 1 << LayerMask.NameToLayer("PulmonaryArtery") | 1 << LayerMask.NameToLayer("Artery");
                }
                // Plays the wrong sound for any other organ entrance, but not when the purple
                // blood is the one touching.
                if(other.transform.parent != o2NeedOrgan&&other.transform.parent!=heart&& other.transform.parent != lung && te.transform.parent.name != "purpleBlood")
                {
                    AudioPlayer.Instance.PlaySound("wrongpuzzle2", 1.0f, 0.0f);
                }
               
            }
            else if (other.transform.name == "out")
            {
                if (other.transform.parent== heart)
                {
                    // After leaving the heart, the red blood is drawn above segment "red2" and may
                    // only drag along Artery colliders.
                    SetRedBloodOrder(bloodVessel.Find("red2").GetComponent<SpriteRenderer>().sortingOrder+1);
                    redBlood.GetComponent<SpriteFollow>().dragRayCastMask = 1 << LayerMask.NameToLayer("Artery");
                }
                // Exits other than the heart, the lung or the one named "liver" count as wrong.
                if (other.transform.parent != heart &&other.transform.parent != lung && other.transform.parent.name != "liver")
                {
                    AudioPlayer.Instance.PlaySound("wrongpuzzle2", 1.0f, 0.0f);
                }
            }
            else if (other.transform.name == "frontIn")
            {
                // Entering "frontIn" limits dragging to the PulmonaryArtery layer only.
                redBlood.GetComponent<SpriteFollow>().dragRayCastMask = 1 << LayerMask.NameToLayer("PulmonaryArtery");
            }
        }
        else
        {
            if (te.transform.parent.name == "purpleBlood")
            {
            }
        }

        switch (other.transform.parent.name)
        {
            case "brain":
                break;
            default:
                break;
        }
    }

    public void OnTriggerEventExit(TriggerEvent te, Collider2D other)
    {
    }

    public void OnTriggerEventStay(TriggerEvent te, Collider2D other)
    {
    }

    /// <summary>
    /// The O2 child always gets one order above the blood body, so the oxygen icon draws on top of
    /// it.
    /// </summary>
    private void SetRedBloodOrder(int zOrder)
    {
        redBlood.GetComponent<SpriteRenderer>().sortingOrder = zOrder;
        redBlood.Find("O2").GetComponent<SpriteRenderer>().sortingOrder = zOrder + 1;
    }
}
