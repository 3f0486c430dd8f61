/*
 * Turns a drag position into a point on a five-point Bezier curve by measuring how far the drag
 * has swept around this object, in degrees, from startT towards endT. GetAngle keeps the last
 * accepted drag direction in lastVector so the sweep only moves counter-clockwise about +z.
 * GetCoord(Vector3) divides that sweep by the full start-to-end sweep to get the curve parameter,
 * and sets the flag that curveEnd reports once the drag is within 5 degrees of the end.
 */
using System.Collections.Generic;
using UnityEngine;

public class BikeLine : CurveLine
{
    public GameObject ball;
    private float Timer = 0;
    /// <summary>
    /// Control points of the curve; indices 0 to 4 are read, so five must be assigned.
    /// </summary>
    public List<Transform> gameOjbet_tran = new List<Transform>();

    //list录入坐标
    private List<Vector3> points = new List<Vector3>();

    public float Speed = 1;
    public float Time1 = .1f;
    private int i = 1;
    /// <summary>
    /// Last accepted drag direction relative to this object; seeded from startT in Start and
    /// replaced on every GetAngle call.
    /// </summary>
    Vector3 lastVector = Vector3.zero;



    void Start()
    {
        lastVector = this.startT.position - transform.position;
    }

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
    /// <summary>
    /// Repeated Lerp reduces the five control points to one curve point; t = 0 gives point 0 and t
    /// = 1 gives point 4.
    /// </summary>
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
    /// <summary>
    /// Signed sweep from startT to endT, counter-clockwise positive, mapped into (0, 360]. Start to
    /// the right and end straight below give Angle 90 and a cross product along -z, so -90 becomes
    /// 270; identical directions become 360.
    /// </summary>
    private float GetTotalAngle()
    {
        Vector3 startDir = (startT.position - transform.position);
        Vector3 endDir = (endT.position - transform.position);

        float angle = Vector3.Angle(startDir, endDir); //点乘积  p1,p2 点乘
        Vector3 cross = Vector3.Cross(startDir, endDir);//向量的叉乘 获取两个向量的z 方向
        angle *= Mathf.Sign(Vector3.Dot(cross, Vector3.forward)); //点乘 

        if (angle <= 0)
        {
            angle += 360;
        }

        return angle;
    }


    float GetAngle(Vector3 pos)
    {


        Vector3 startDir = (this.startT.position - transform.position);

        Vector3 dragDir = (pos - transform.position);

        // A drag that turns clockwise from the last accepted direction is replaced by that
        // direction, so the sweep can't go back; collinear directions give a zero dot, which
        // Mathf.Sign treats as positive.
        Vector3 c = Vector3.Cross(this.lastVector, dragDir);
        float sign = Mathf.Sign(Vector3.Dot(c, Vector3.forward));
        if (sign >= 0)
        {
        }
        else
        {
            dragDir = this.lastVector;
        }


        float angle = Vector3.Angle(startDir, dragDir); //点乘积  p1,p2 点乘
        Vector3 cross = Vector3.Cross(startDir, dragDir);//向量的叉乘 获取两个向量的z 方向
        angle *= Mathf.Sign(Vector3.Dot(cross, Vector3.forward)); //点乘

        // Unlike GetTotalAngle, 0 stays 0 here, so a drag along startT gives parameter 0.
        if (angle < 0)
        {
            angle += 360;
        }
      this.  lastVector = dragDir;

        return angle;

    }

    public override Vector3 GetCoord(Vector3 pos)
    {

        float totalAngle = GetTotalAngle();
        float angle = GetAngle(pos);
        // Example: total 270 and swept 266 differ by 4, so the flag is set; a sweep of 135 returns
        // GetCoord(0.5).
        if (totalAngle - angle <= 5)
        {
            _curveEnd = true;
        }
        return GetCoord(angle / totalAngle);




    }

    /// <summary>
    /// Set only by GetCoord and never cleared in this class, so curveEnd keeps returning true once
    /// it is set.
    /// </summary>
    private bool _curveEnd = false;

    public override bool curveEnd(Vector3 pos)
    {
        return _curveEnd;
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
