using UnityEngine;

public static class BoundsUtils
{
    /// <summary>
    /// True only when all eight corners of b lie inside a. Both boxes are in their own transform's
    /// local space, not world bounds. The transformed b is convex and a is a box, so containing
    /// every corner means containing all of b.
    /// </summary>
    public static bool Contains(Bounds a, Transform aTransform, Bounds b, Transform bTransform)
    {
        Vector3 bMin = b.min;
        Vector3 bMax = b.max;
        // Each corner goes from b-local space to world space, then to a-local space before the
        // test.
        Vector3 point = bMin;
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (!a.Contains(point))
            return false;
        point = bMax;
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (!a.Contains(point))
            return false;
        // The remaining six corners mix min and max per axis; all eight must be checked.
        point.Set(bMin.x, bMin.y, bMax.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (!a.Contains(point))
            return false;
        point.Set(bMin.x, bMax.y, bMin.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (!a.Contains(point))
            return false;
        point.Set(bMax.x, bMin.y, bMin.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (!a.Contains(point))
            return false;
        point.Set(bMin.x, bMax.y, bMax.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (!a.Contains(point))
            return false;
        point.Set(bMax.x, bMin.y, bMax.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (!a.Contains(point))
            return false;
        point.Set(bMax.x, bMax.y, bMin.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (!a.Contains(point))
            return false;
        return true;
    }


    /// <summary>
    /// True when at least one corner of b lies inside a. Overlap with no b corner inside a returns
    /// false, e.g. when b encloses a completely.
    /// </summary>
    public static bool ContainsAny(Bounds a, Transform aTransform, Bounds b, Transform bTransform)
    {
        Vector3 bMin = b.min;
        Vector3 bMax = b.max;
        Vector3 point = bMin;
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (a.Contains(point))
            return true;
        point = bMax;
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (a.Contains(point))
            return true;
        point.Set(bMin.x, bMin.y, bMax.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (a.Contains(point))
            return true;
        point.Set(bMin.x, bMax.y, bMin.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (a.Contains(point))
            return true;
        point.Set(bMax.x, bMin.y, bMin.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (a.Contains(point))
            return true;
        point.Set(bMin.x, bMax.y, bMax.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (a.Contains(point))
            return true;
        point.Set(bMax.x, bMin.y, bMax.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (a.Contains(point))
            return true;
        point.Set(bMax.x, bMax.y, bMin.z);
        point = bTransform.TransformPoint(point);
        point = aTransform.InverseTransformPoint(point);
        if (a.Contains(point))
            return true;
        return false;
    }
}
