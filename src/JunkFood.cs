/*
 * Runs the junk food step, where draggable foods are fed to the mouth and each one that reaches it
 * shrinks away. Once the number eaten equals the length of the food array, onStepEnd reports this
 * transform.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class JunkFood : MonoBehaviour {

    //----------------------------------------

    public Transform[] food;

    public Transform mouth;

    //----------------------------------------

    private int eatCount;

    public UnityAction<Transform> onStepEnd = null;

    void Start ()
    {
        EventUtil.Instance().AddTriggerEvent(mouth, Level.eInChild, OnTriggerEventEnter, null, null);
    }

    void Update ()
    {
    }

    public void OnTriggerEventEnter(TriggerEvent te, Collider2D other)
    {
        Transform child = other.transform.parent;
        Transform parent = te.transform.parent;
        // Only children of an object named food count, so other colliders entering the mouth are
        // ignored.
        if (mouth.name == "mouth" && child.parent.name == "food")
        {
            // Disabling drag and collider keeps the same item from being eaten twice.
            child.GetComponent<SpriteDrag>().enabled = false;

            child.GetComponent<BoxCollider2D>().enabled = false;

            child.DOScale(Vector3.zero, 1f).OnComplete(() =>
                {
                    // Counting waits until the shrink finishes, so the step ends only after the
                    // last item has vanished.
                    eatCount++;

                    if (eatCount >= food.Length)
                    {
                        if (onStepEnd != null)
                        {
                            onStepEnd(transform);
                        }
                    }
                });
        }
    }
}
