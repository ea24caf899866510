using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// <para>Class that helps to get information between a set of colliders.</para>
/// <para>Further information obtained from colliders excluding the trigger colliders</para>
/// <para>Useful functions:</para>
/// <para>GetPoint(float x, float y, float z) -> Calculates the desired point based on the dimensions of the bounds.</para>
/// <para>GetCorner(ColliderGroup.CornerIndex index) -> Returns the corner corresponging to the given index from -> ColliderGroup.CornerIndex</para>
/// <para>IsInBounds(Vector3 point) -> Checks if the given point is inside the bounds.</para>
/// <para>NOTE: The coordinates of the map are relative.</para>
/// <para>The zero of the map will be the lower left back corner of the bounds, 
/// and the value 1 will be the upper right front corner of the bounds.</para>
/// </summary>
public class ColliderGroup
{
    /// <summary>
    /// One entry per CornerIndex value.
    /// </summary>
    private const int CORNER_COUNT = 8;

    private readonly GameObject parent;
    private readonly Vector3[] worldCorners;
    private readonly Vector3[] localCorners;
    private IList<Collider> colliders;
    private Bounds bounds;
    private Vector3 localCenter;
    private Vector3 lastPosition;
    private Quaternion lastRotation;
    
    private Transform parentTransform => parent.transform;
    public Vector3[] WorldCorners
    {
        get
        {
            CheckIfUpdateNecessary();
            return worldCorners;
        }
    }
    public Vector3[] LocalCorners => localCorners;

    /// <summary>
    /// <para>Class that helps to get information between a set of colliders.</para>
    /// <para>Further information obtained from colliders excluding the trigger colliders</para>
    /// </summary>
    /// <param name="parent">Gameobject with the colliders to be obtained </param>
    /// <param name="colliders">Colliders from which the data is derived</param>
    public ColliderGroup(GameObject parent, IList<Collider> colliders)
    {
        this.parent = parent;
        bounds = new Bounds();
        worldCorners = new Vector3[CORNER_COUNT];
        localCorners = new Vector3[CORNER_COUNT];
        this.colliders = colliders;
        CalculateBoundsAndCorners();
    }

    /// <summary>
    /// Constructor for Colliders of GameObject and its children with the specified layers.
    /// </summary>
    public ColliderGroup(GameObject parent, LayerMask layerMask) : this(parent, GetColliders(parent, layerMask))
    {
    }

    /// <summary>
    /// Constructor for Colliders of GameObject and its children
    /// </summary>
    public ColliderGroup(GameObject parent) : this(parent, GetColliders(parent, -1))
    {
    }

    /// <summary>
    /// Non-trigger colliders on parent and its children whose layer passes layerMask; -1 sets every
    /// bit of the mask.
    /// </summary>
    private static Collider[] GetColliders(GameObject parent, LayerMask layerMask)
    {
        return parent.GetComponentsInChildren<Collider>()
            .Where(c => !c.isTrigger && layerMask.IsLayerInLayerMask(c.gameObject.layer)).ToArray();
    }

    /// <summary>
    /// Collider bounds are world-axis-aligned. The parent is moved to the origin with no rotation
    /// so they line up with its own axes. The pose must be restored afterwards or the parent stays
    /// moved. Parent scale is not reset.
    /// </summary>
    private void CalculateBoundsAndCorners() 
    {
        Quaternion myRot = parentTransform.rotation;
        Vector3 myPos = parentTransform.position;

        parentTransform.rotation = Quaternion.identity;
        parentTransform.position = Vector3.zero;   
        Physics.SyncTransforms();

        SetBoundsWithoutRotation();
        SetCornersWithoutRotation();

        // Taken while the parent is at identity, so local values here describe the parent-aligned
        // box and stay valid after the pose is restored.
        GetLocalValuesBeforeResetRotation();

        parentTransform.rotation = myRot;
        parentTransform.position = myPos;
        
        // Turns the local values back into world values for the restored pose.
        CalculateWorldValues();
    }
    
    private void SetBoundsWithoutRotation()
    {
        // No colliders: zero-size bounds at the origin, so every corner collapses to one point.
        if (colliders.Count <= 0)
        {
            bounds.SetMinMax(Vector3.zero, Vector3.zero);
            return;
        }
        
        // Starts from the first collider rather than the default bounds so Encapsulate does not
        // pull the origin in.
        Bounds col = colliders[0].bounds;
        bounds.size = col.size;
        bounds.center = col.center;

        for (var i = 1; i < colliders.Count; i++)
        {
            bounds.Encapsulate(colliders[i].bounds);
        }
    }

    private void SetCornersWithoutRotation()
    {
        Vector3 min = bounds.min;
        Vector3 max = bounds.max;

        SetCorner(CornerIndex.LowerLeftBack,  min.x, min.y, min.z);
        SetCorner(CornerIndex.LowerLeftFront, min.x, min.y, max.z);
        SetCorner(CornerIndex.UpperLeftBack,  min.x, max.y, min.z);
        SetCorner(CornerIndex.UpperLeftFront, min.x, max.y, max.z);

        SetCorner(CornerIndex.LowerRightBack, max.x, min.y, min.z);
        SetCorner(CornerIndex.LowerRightFront,max.x, min.y, max.z);
        SetCorner(CornerIndex.UpperRightBack, max.x, max.y, min.z);
        SetCorner(CornerIndex.UpperRightFront,max.x, max.y, max.z);
    }

    private void SetCorner(CornerIndex index, float x, float y, float z)
    {
        // Vector3 is a struct: copy, modify, write back.
        Vector3 actual = worldCorners[(int) index];
        actual.x = x;
        actual.y = y;
        actual.z = z;
        worldCorners[(int) index] = actual;
    }

    private void GetLocalValuesBeforeResetRotation()
    {
        localCenter = parentTransform.InverseTransformPoint(bounds.center);

        for(int i = 0; i < CORNER_COUNT; i++)
        {
            localCorners[i] = parentTransform.InverseTransformPoint(worldCorners[i]);
        }
    }
    
    private void CalculateWorldValues()
    {
        bounds.center = parentTransform.TransformPoint(localCenter);

        for(int i = 0; i < CORNER_COUNT; i++)
        {
            worldCorners[i] = parentTransform.TransformPoint(localCorners[i]);
        }
    }

    /// <summary>
    /// World values are refreshed only when position or rotation changed; scale changes are not
    /// detected. lastRotation starts as the all-zero default, which never equals a real rotation,
    /// so the first access recomputes.
    /// </summary>
    private void CheckIfUpdateNecessary()
    {
        var actualPosition = parentTransform.position;
        var actualRotation = parentTransform.rotation;
        
        if(actualPosition != lastPosition || actualRotation != lastRotation)
        {
            CalculateWorldValues();
            lastPosition = actualPosition;
            lastRotation = actualRotation;
        }
    }

    public Vector3 GetPoint(float x, float y, float z)
    {
        CheckIfUpdateNecessary();
        return GetPoint(x, y, z, worldCorners);
    }

    public Vector3 GetLocalPoint(float x, float y, float z)
    {
        return GetPoint(x, y, z, localCorners);
    }

    /// <summary>
    /// x, y and z are fractions clamped to 0–1 along width, height and depth from LowerLeftBack,
    /// e.g. (0.5, 0.5, 0.5) is the centre. Edges come from the corners, so rotation is followed.
    /// </summary>
    private Vector3 GetPoint(float x, float y, float z, IList<Vector3> corners)
    {
        x = Mathf.Clamp01(x);
        y = Mathf.Clamp01(y);
        z = Mathf.Clamp01(z);

        Vector3 lowerLeftBack = corners[(int) CornerIndex.LowerLeftBack];
        Vector3 lowerRightBack = corners[(int) CornerIndex.LowerRightBack];
        Vector3 upperLeftBack = corners[(int) CornerIndex.UpperLeftBack];
        Vector3 lowerLeftFront = corners[(int) CornerIndex.LowerLeftFront];

        var horizontalPoint = (lowerRightBack - lowerLeftBack) * x;
        var verticalPoint = (upperLeftBack -  lowerLeftBack) * y;
        var depthPoint = (lowerLeftFront - lowerLeftBack) * z;

        return horizontalPoint + verticalPoint + depthPoint + lowerLeftBack;
    }
    
    public Vector3 GetCorner(CornerIndex index)
    {
        CheckIfUpdateNecessary();
        return worldCorners[(int) index];
    }

    public Vector3 GetLocalCorner(CornerIndex index)
    {
        return localCorners[(int) index];
    }

    public Vector3 GetCenter()
    {
        CheckIfUpdateNecessary();
        return bounds.center;
    }

    public Vector3 LocalCenter => localCenter;

    /// <summary>
    /// Size is fixed at creation; moving or rotating the parent does not change it.
    /// </summary>
    public Vector3 GetSize()
    {
        return bounds.size;
    }

    public float GetWidth()
    {
        return bounds.size.x;
    }

    public float GetHeight()
    {
        return bounds.size.y;
    }

    public float GetLegth()
    {
        return bounds.size.z;
    }

    public Bounds GetBounds()
    {
        CheckIfUpdateNecessary();
        return bounds;
    }

    /// <summary>
    /// Tests in parent-local space by swapping in localCenter for a moment, then restores the world
    /// centre so other getters stay valid.
    /// </summary>
    public bool IsInBounds(Vector3 point)
    {
        Vector3 localPoint = Vector3.Scale(parent.transform.InverseTransformPoint(point), parentTransform.lossyScale);
        Vector3 center = bounds.center;

        bounds.center = Vector3.Scale(localCenter, parentTransform.lossyScale);
        bool contains = bounds.Contains(localPoint);
        bounds.center = center;

        return contains;
    }

    /// <summary>
    /// Bit 2 of the value means right, bit 1 upper and bit 0 front.
    /// </summary>
    public enum CornerIndex : int
    {
        LowerLeftBack = 0,
        LowerLeftFront = 1,
        UpperLeftBack = 2,
        UpperLeftFront = 3,
        LowerRightBack = 4,
        LowerRightFront = 5,
        UpperRightBack = 6,
        UpperRightFront = 7,
    }
}
