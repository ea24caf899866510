/*
 * Planar geometry helpers: a triangle orientation test, a point-in-rectangle test on the XZ plane
 * built from it, and a point-to-plane distance.
 */
using UnityEngine;

public static class WorldOperators
{

	public static Vector3 Vector20 = new Vector3(0, 20, 0);

    private static RaycastHit info;

    /// <summary>
    /// Returns the sign of the cross product of P1−P0 and P2−P0. For (0,0), (1,0), (0,1) it gives 1
    /// (counterclockwise), and collinear points also give 1.
    /// </summary>
    public static int signo_area(Vector2 P0, Vector2 P1, Vector2 P2)
	{
		float num = 1f * P1.x * P2.y + 1f * P2.x * P0.y + 1f * P0.x * P1.y - 1f * P1.x * P0.y - 1f * P0.x * P2.y - 1f * P2.x * P1.y;
		if (num >= 0f)
		{
			return 1;
		}
		return -1;
	}

	public static bool Contains(Vector3 v, out float distance, Transform transf, float d_x, float d_y)
	{
		distance = 0f;
		Vector3 vector;
		Vector3 vector2;
		Vector3 vector3;
		Vector3 vector4;
		bool result = false;
		// Corners sit at ±d_x and ±d_y in the transform's local XZ plane, so its scale and
		// rotation apply; only world x and z are compared afterwards.
		vector = transf.TransformPoint(new Vector3(d_x, 0f, -d_y));
		vector2 = transf.TransformPoint(new Vector3(d_x, 0f, d_y));
		vector3 = transf.TransformPoint(new Vector3(-d_x, 0f, -d_y));
		vector4 = transf.TransformPoint(new Vector3(-d_x, 0f, d_y));
		// The rectangle is split along the diagonal from corner (−d_x,−d_y) to (d_x,d_y). The
		// point lies inside a triangle when all three signs agree, giving a sum of 3 or −3.
		int num = signo_area(new Vector2(v.x, v.z), new Vector2(vector4.x, vector4.z), new Vector2(vector3.x, vector3.z)) + signo_area(new Vector2(v.x, v.z), new Vector2(vector3.x, vector3.z), new Vector2(vector2.x, vector2.z)) + signo_area(new Vector2(v.x, v.z), new Vector2(vector2.x, vector2.z), new Vector2(vector4.x, vector4.z));
		if (num == 3 || num == -3)
		{
			result = true;
		}
		else
		{
			num = signo_area(new Vector2(v.x, v.z), new Vector2(vector3.x, vector3.z), new Vector2(vector.x, vector.z)) + signo_area(new Vector2(v.x, v.z), new Vector2(vector.x, vector.z), new Vector2(vector2.x, vector2.z)) + signo_area(new Vector2(v.x, v.z), new Vector2(vector2.x, vector2.z), new Vector2(vector3.x, vector3.z));
			if (num == 3 || num == -3)
			{
				result = true;
			}
		}
		return result;
	}

	public static float plane(Vector3 point, Vector3 NE, Vector3 NW, Vector3 SE, Vector3 SW, float height)
	{
		// The plane passes through NE lowered by half the height, with its normal taken from the
		// NW and SE edges. The result is positive when the point lies opposite the normal.
		Vector3 vector = new Vector3(NE.x, NE.y - height / 2f, NE.z);
		Vector3 a = NW - NE;
		Vector3 b = SE - NE;
		a.Normalize();
		b.Normalize();
		Vector3 normalized = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		normalized.Normalize();
		return Vector3.Dot(normalized, vector - point) / normalized.magnitude;
	}

}
