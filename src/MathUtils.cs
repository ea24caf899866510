using System;
using UnityEngine;

public static class MathUtils
{
    public static readonly float PHI = 1.618033988749894848204586834f;
    private const float Tolerance = 30.0f;

    /*
     * Returns the signed angle between origin and destination in relation to the up vector of the origin
     */
    public static float SignedAngleBetween(Transform origin, Transform destination)
    {
        Vector3 relativeVector = destination.position - origin.position;
        relativeVector.Normalize();

        return SignedAngleBetween(origin.forward, relativeVector, origin.up);
    }

    /*
     * Returns the signed angle between a and b, in relation to the normal n
     */
    public static float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
    {
        float angle = Vector3.Angle(a, b);
        // Mathf.Sign returns 1 for zero, so parallel vectors, or a cross product perpendicular to
        // n, count as positive. The result lies in -180..180.
        float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(a, b)));

        return angle * sign;
    }

    public static bool IsInRange(float value, float min, float max)
    {
        // Bounds may be given in either order, so IsInRange(5, 10, 0) is true.
        MinMaxOrder(ref min, ref max);

        return (value >= min) && (value <= max);
    }

    public static float KeepInRange(float value, float min, float max)
    {
        MinMaxOrder(ref min, ref max);

        if (IsInRange(value, min, max))
        {
            return value;
        }

        if (value > max)
        {
            return max;;
        }

        return min;
    }

    /// <summary>
    /// Swaps the bounds in place when they arrive reversed, so min &lt;= max afterwards.
    /// </summary>
    private static void MinMaxOrder(ref float min, ref float max)
    {
        if(min <= max)
        {
            return;
        }

        float temp = max;
        max = min;
        min = temp;
    }

    /// <summary>
    /// Maps min..max linearly onto a..b without clamping, and max must differ from min. Example: 5
    /// in 0..10 onto 0..100 gives 50, and 15 gives 150.
    /// </summary>
    public static float Scale(this float value, float min, float max, float a, float b)
    {
        return ((b - a) / (max - min)) * (value - min) + a;
    }

    public static float Abs(this float value)
    {
        return Mathf.Abs(value);
    }

    public static bool IsEven(int value)
    {
        return IsMultipleOf(value, 2);
    }

    public static bool IsOdd(int value)
    {
        return !IsEven(value);
    }

    public static bool AreEquals(this float left, float right)
    {
        return Mathf.Abs(left - right) <= float.Epsilon;
    }

    public static bool AreEquals(float left, float right, float resolution)
    {
        return Mathf.Abs(left - right) <= resolution;
    }

    public static int ComparerWithResolution(float left, float right, float resolution)
    {
        float comparision = left - right;

        if (Mathf.Abs(comparision) <= resolution)
        {
            return 0;
        }

        if (comparision < 0)
        {
            return -1;
        }

        return 1;
    }

    /// <summary>
    /// right must not be zero, because int modulo by zero throws. Negative values work, since -4 %
    /// 2 is 0.
    /// </summary>
    public static bool IsMultipleOf(this int left, int right)
    {
        return (left % right == 0);
    }

    /// <summary>
    /// Changes a angle in the 0-360 range to the -180-180 range
    /// </summary>
    public static float ToNegativeAngle(float angleInDegrees)
    {
        // 180 stays 180 and 270 becomes -90. Values above 360 or below 0 are not wrapped first.
        if(angleInDegrees <= 180.0f)
        {
            return angleInDegrees;
        }
        return angleInDegrees - 360.0f;
    }

    public static Vector3 ToNegativeAngle(Vector3 eulerAngles)
    {
        Vector3 result = Vector3.zero;
        result.x = ToNegativeAngle(eulerAngles.x);
        result.y = ToNegativeAngle(eulerAngles.y);
        result.z = ToNegativeAngle(eulerAngles.z);
        return result;

    }

    /// <summary>
    /// Gets an angle in the -180-180 range as a rotation
    /// </summary>
    public static Vector3 ToNegativeAngle(Quaternion q)
    {
        return ToNegativeAngle(q.eulerAngles);
    }

    public static float To360Limit(this float value)
    {
        return ToCircularLimit(value, 360.0f);
    }

    public static Vector3 To360Limit(this Vector3 value)
    {
        return new Vector3(To360Limit(value.x), To360Limit(value.y), To360Limit(value.z));
    }

    public static float ToCircularLimit(this float value, float limit)
    {
        // Example with limit 360: 370 gives 10, and -90 gives 270.
        if (value >= 0)
        {
            return value % limit;
        }

        return limit - (Mathf.Abs(value) % limit);
    }

    /// <summary>
    /// Lerp a Vector3 {x, y, z} rotation
    /// </summary>
    /// <param name="currentTime">Should be a value between 0 and 1, caller should assure this</param>
    /// <returns>An interpolation between base and next rotation</returns>
    public static Vector3 LerpRotation(Vector3 baseRotation, Vector3 nextRotation, float currentTime)
    {
        return new Vector3
        (
            LerpAngle(baseRotation.x, nextRotation.x, currentTime, Tolerance),
            LerpAngle(baseRotation.y, nextRotation.y, currentTime, Tolerance),
            LerpAngle(baseRotation.z, nextRotation.z, currentTime, Tolerance)
        );
    }

    public static float LerpAngle(float current, float next, float time, float tolerance = Tolerance)
    {
        // Shifts current one turn toward next when the raw gap exceeds half a turn, before the
        // tolerance test runs.
        if (Mathf.Abs(next - current) > 180.0f)
        {
            current += (next > current) ? 360.0f : -360.0f;
        }

        // A gap larger than tolerance, 30 degrees by default, returns current unchanged instead of
        // interpolating.
        if (Mathf.Abs(next - current) > tolerance)
        {
            return current.To360Limit();
        }

        return (Mathf.LerpAngle(current, next, time)).To360Limit();
    }

    /// <summary>
    /// Calculates the distance from a point to a line
    /// </summary>
    /// <param name="linePoint">A point on the line</param>
    /// <param name="dir">The line direction to calculate with. Should be normalized</param>
    /// <param name="point">The point to calculate the distance with</param>
    public static float DistanceFromPointToLine(Vector3 linePoint, Vector3 dir, Vector3 point)
    {
        // Removing the projection onto dir leaves the perpendicular offset, and its length is the
        // distance.
        Vector3 v = Vector3.Project(point - linePoint, dir);
        Vector3 result = linePoint + v - point;

        return result.magnitude;
    }

    /// <summary>
    /// Returns the value if is in the range, or the min value if isn't in the range
    /// </summary>
    public static int ToMinIfOutOfRange(this int value, int min, int max)
    {
        // Both bounds are inclusive. Values above max also become min, not max.
        if(value >= min && value <= max)
        {
            return value;
        }

        return min;
    }

    public static bool Approximately(Vector2 a, Vector2 b)
    {
        return Mathf.Approximately(a.x, b.x) && Mathf.Approximately(a.y, b.y);
    }

    public static float Truncate(float value, int digits)
    {
        float mult = Mathf.Pow(10.0f, digits);

        // Rounds to the nearest value rather than cutting off, so Truncate(1.236f, 2) gives 1.24.
        return Mathf.Round(mult * value) / mult;
    }

    public static float DistanceXZ(this Vector3 a, Vector3 b)
    {
        return Distance(a, b, false, true, false);
    }

    public static float Distance(Vector3 a, Vector3 b, bool ignoreX, bool ignoreY, bool ignoreZ)
    {
        // a and b are struct copies, so zeroing axes never changes the caller's vectors.
        if (ignoreX)
        {
            a.x = b.x = 0;
        }

        if (ignoreY)
        {
            a.y = b.y = 0;
        }

        if (ignoreZ)
        {
            a.z = b.z = 0;
        }

        return Vector3.Distance(a, b);
    }

    public static float GetDecimalPart(float number, int digits)
    {
        // Subtracts the integer part taken toward zero: 3.456 with 2 digits gives about 0.46, and
        // -3.456 gives about -0.46.
        return Truncate(number, digits) - (int)number;
    }
}
