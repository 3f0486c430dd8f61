/*
 * Shows progress marks for mini game steps by popping in one object per completed step.
 */
using UnityEngine;
using DG.Tweening;

public class MiniGameUIBase : MonoBehaviour {

    //------------------------------------

    public GameObject[] stats;

    //------------------------------------

    void Start()
    {
    }

    void Update()
    {
    }

    public void ComplateStep(int step)
    {
        // Steps count from 1, so step 1 uses stats[0], and 0 or a step above the array length
        // throws.
        Transform stat = stats[step - 1].transform;
        if (stat.gameObject.activeSelf)
        {
            return;
        }
        stat.gameObject.SetActive(true);
        // Snaps to zero scale, then grows to full size over half a second; a mark already visible
        // is left untouched.
        stat.transform.DOScale(Vector3.zero, 0f);
        stat.transform.DOScale(Vector3.one, 0.5f);
    }
}
