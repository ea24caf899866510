/*
 * Returns a roll angle, in radians, computed from a quaternion's components with Mathf.Asin.
 */
using UnityEngine;

public static class QuaternionUtils
{
    public static float GetRoll(Quaternion q)
    {
        return Mathf.Asin(2 * q.x * q.y + 2 * q.z * q.w); // roll (z-axis rotation)
    }
}
