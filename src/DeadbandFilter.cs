/*
 * Zeroes any value whose magnitude is at or below a threshold and passes other values through
 * unchanged, using either a threshold fixed at construction or one given per call, applied per
 * component for vectors.
 */
using UnityEngine;

public class DeadbandFilter
{

    private readonly float threshold;

    public DeadbandFilter(float threshold)
    {
        this.threshold = threshold;
    }

    public float Filter(float value)
    {
        return Filter(value, threshold);
    }

    public static float Filter(float value, float threshold)
    {
        return Mathf.Abs(value) <= threshold ? 0.0f : value;
    }

    public static Vector3 Filter(Vector3 value, float threshold)
    {
        value.x = Filter(value.x, threshold);
        value.y = Filter(value.y, threshold);
        value.z = Filter(value.z, threshold);

        return value;
    }
}
