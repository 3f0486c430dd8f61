/*
 * Plays the weighing result, where the scale pointer turns and the end of the turn fires onGameEnd
 * with this transform.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class Weighing : MonoBehaviour {

    //-----------------------------

    public Transform pointer;

    //-----------------------------

    public UnityAction<Transform> onGameEnd = null;

    void Start ()
    {
        // Random.Range gives a value between -50 and -10, so the pointer turns 10 to 50 degrees in
        // the negative z direction.
        float z = Random.Range(-10f, -50f);

        pointer.DORotate(new Vector3(0, 0, z), 1f).SetRelative().OnComplete(() =>
            {
                if (onGameEnd != null)
                {
                    onGameEnd(transform);
                }
            });
    }
    
    void Update ()
    {
    
    }
}
