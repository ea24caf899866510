/*
 * Finds the third corner C of a triangle from corners A and B and the lengths from A to C and from
 * B to C. Update builds a frame at A looking toward B with the given up vector, gets the angles by
 * the law of cosines, and places C in that frame's y-z plane on the side chosen by sign.
 */
using UnityEngine;

public class TriangleSolver
{
    private float sign;

    private Vector3 pointA;
    private Vector3 pointB;

    private Vector3 worldPointC;

    private Vector3 localPointC;
    public Vector3 PointC => worldPointC;

    private Vector3 dir;
    public Vector3 Dir => dir;
    private Vector3 up = Vector3.up;

    private float a;
    private float b;
    private float d;

    private float alpha;
    public float Alpha => alpha;

    private float beta;
    public float Beta => beta;

    private float gamma;
    public float Gamma => gamma;

    private Matrix4x4 m;

    public TriangleSolver(int sign = 1)
    {
        this.sign = Mathf.Sign(sign);
    }

    public void Update(Vector3 pointA, float aLength, Vector3 pointB, float bLength, Vector3 worldUp)
    {
        this.pointA = pointA;
        this.pointB = pointB;
        a = aLength;
        b = bLength;
        up = worldUp;
        Update();
    }

    private void Update()
    {
        dir = pointB - pointA;
        d = dir.magnitude;

        // Coincident points keep the previous results, since LookRotation needs a direction and
        // the cosine formula would divide by zero.
        if (Mathf.Approximately(d, 0))
        {
            return;
        }

        m = Matrix4x4.TRS(pointA, Quaternion.LookRotation(dir, up), Vector3.one);

        alpha = Angle(a, d, b);
        beta = Angle(b, d, a);
        gamma = Mathf.PI - alpha - beta;

        //Para punto c:
        //z: |a|cos(alpha)   y: |a|sin(alpha)*sign
        localPointC.z = Mathf.Cos(alpha) * a;
        localPointC.y = sign * Mathf.Sin(alpha) * a;

        worldPointC = m.MultiplyPoint3x4(localPointC);
    }

    /// <summary>Ángulo entre los dos lados adyacentes (ley de los cosenos).</summary>
    private float Angle(float adjacent1, float adjacent2, float opposite)
    {
        // Lengths that cannot close a triangle, such as 1, 1 and 3, push the argument outside
        // -1..1, and Acos returns NaN.
        return Mathf.Acos((adjacent1 * adjacent1 + adjacent2 * adjacent2 - opposite * opposite) / (2.0f * adjacent1 * adjacent2));
    }
}
