/*
 * Base for drag curves: subclasses map a position to a curve point and report when its end is
 * reached.
 */
using UnityEngine;
public abstract class CurveLine : MonoBehaviour {



    public Transform startT;
    public Transform endT;

    public abstract Vector3 GetCoord(Vector3 pos);
    public abstract bool curveEnd(Vector3 pos);
    public virtual Vector3 GetStartPosition()
    {
        return this.startT.position;

    }



}
