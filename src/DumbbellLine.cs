/*
 * Maps a drag position onto a five-point Bezier curve using height alone: the position's y, taken
 * as a fraction of the way from startT's y to endT's y, becomes the curve parameter. The drag
 * counts as finished once its y is within 0.2 units of endT's y, whatever its x. Init samples the
 * curve only so that it can be drawn as an editor gizmo.
 */
using System.Collections.Generic;
using UnityEngine;

public class DumbbellLine : CurveLine
{
    public GameObject ball;
    private float Timer = 0;
    /// <summary>
    /// Control points; indices 0 to 4 are read, so five must be assigned.
    /// </summary>
    public List<Transform> gameOjbet_tran = new List<Transform>();

    //list录入坐标
    private List<Vector3> points = new List<Vector3>();

    public float Speed = 1;
    public float Time1 = .1f;
    private int i = 1;

   

    void Init()
    {
        points = new List<Vector3>();
        for (int j = 0; j < 200; j++)
        {
            Vector3 V1 = Vector3.Lerp(gameOjbet_tran[0].position, gameOjbet_tran[1].position, j * 1.00f / 100);
            Vector3 V2 = Vector3.Lerp(gameOjbet_tran[1].position, gameOjbet_tran[2].position, j * 1.00f / 100);
            Vector3 V3 = Vector3.Lerp(gameOjbet_tran[2].position, gameOjbet_tran[3].position, j * 1.00f / 100);
            Vector3 V4 = Vector3.Lerp(gameOjbet_tran[3].position, gameOjbet_tran[4].position, j * 1.00f / 100);
            Vector3 V5 = Vector3.Lerp(V1, V2, j * 1.00f / 100);
            Vector3 V6 = Vector3.Lerp(V2, V3, j * 1.00f / 100);
            Vector3 V7 = Vector3.Lerp(V3, V4, j * 1.00f / 100);
            Vector3 V8 = Vector3.Lerp(V5, V6, j * 1.00f / 100);
            Vector3 V9 = Vector3.Lerp(V6, V7, j * 1.00f / 100);
            Vector3 V10 = Vector3.Lerp(V8, V9, j * 1.00f / 100);
            points.Add(V10);
        }

    }
    Vector3 GetCoord(float t)
    {
        Vector3 V1 = Vector3.Lerp(gameOjbet_tran[0].position, gameOjbet_tran[1].position, t);
        Vector3 V2 = Vector3.Lerp(gameOjbet_tran[1].position, gameOjbet_tran[2].position, t);
        Vector3 V3 = Vector3.Lerp(gameOjbet_tran[2].position, gameOjbet_tran[3].position, t);
        Vector3 V4 = Vector3.Lerp(gameOjbet_tran[3].position, gameOjbet_tran[4].position, t);

        Vector3 V5 = Vector3.Lerp(V1, V2, t);
        Vector3 V6 = Vector3.Lerp(V2, V3, t);
        Vector3 V7 = Vector3.Lerp(V3, V4, t);

        Vector3 V8 = Vector3.Lerp(V5, V6, t);
        Vector3 V9 = Vector3.Lerp(V6, V7, t);

        return Vector3.Lerp(V8, V9, t);
    }

    public override Vector3 GetCoord(Vector3 pos)
    {
        // Example: startT at y 0, endT at y 4 and pos at y 1 give t = 0.25. Nothing clamps t, so
        // heights past either end follow the curve's polynomial beyond its control points.
        return GetCoord((pos.y - startT.position.y) / (endT.position.y - startT.position.y));

    }

    public override bool curveEnd(Vector3 pos)
    {
        // Example: endT at y 4 and pos at y 3.85 differ by 0.15, so this returns true, whether pos
        // is above or below.
        if (Mathf.Abs(pos.y - endT.position.y) <= 0.2f)
        {
            return true;
        }
        return false;

    }

    void OnDrawGizmos()
    {
        Init();
        Gizmos.color = Color.white;
        for (int j = 0; j < points.Count - 1; j++)
        {
            Gizmos.DrawLine(points[j], points[j + 1]);
        }


    }
    void Awake()
    {
        Init();

    }



    // Update is called once per frame
    void Update()
    {
    }
}
