using System.Linq;
using UnityEngine;

/// <summary>
/// Editor gizmo that shows whether a box of size, reaching back from this transform, is clear of
/// colliders in layerMask. It also shows whether the box stands on level ground in groundLayers.
/// </summary>
public class ColliderFreeRoomVisualHelper : MonoBehaviour
{
    [Header("Cube Settings")]
    public Vector3 size;
    public Vector3 offset;
    public LayerMask layerMask;
	public Color rightColor;
	public Color wrongColor;
    public bool cubeWired;

    [Header("Hit Settings")]
    public Color hitPointColor;
    public float hitSize;
    public bool hitWired;

    [Header("Corner Settings")] 
    public LayerMask groundLayers;
    public float distanceTol = 0.1f;
    
    private const float CORNER_RAYCAST_DISTANCE = 20f;

    private bool collides;

    private void OnDrawGizmosSelected()
    {
        // Reset each draw; DrawSizeAndOffset reads it, so the box cast must run before the cube is
        // drawn.
        collides = false;

        Gizmos.color = hitPointColor;
        var boxCastAll = BoxCastAll();
        foreach (var hit in boxCastAll)
        {
            collides = true;
            if (hitWired)
            {
                Gizmos.DrawWireSphere(hit.point, hitSize);
            }
            else
            {
                Gizmos.DrawSphere(hit.point, hitSize);
            }
        }

        DrawCorners();
        DrawSizeAndOffset();
    }

    private void DrawSizeAndOffset()
    {
        if (collides)
        {
            Gizmos.color = wrongColor;
        }
        else
        {
            Gizmos.color = rightColor;
        }

        // The cube is drawn in local space.
        Gizmos.matrix = transform.localToWorldMatrix;

        Vector3 position = Vector3.zero;
        // Centre shifted back by half the depth so the cube spans from the transform to size.z
        // behind it, e.g. size.z 30 puts the centre at z -15.
        position.z = -size.z / 2;
        position += offset;

        if (cubeWired)
        {
            Gizmos.DrawWireCube(position, size);
        }
        else
        {
            Gizmos.DrawCube(position, size);
        }
    }

    public RaycastHit[] BoxCastAll()
    {
        Vector3 center = transform.position + offset;
        // Sweeps a thin slab of the box's cross-section (half depth 0.01) backwards over size.z
        // instead of casting the full box.
        Vector3 halfSizeXY = size / 2;
        halfSizeXY.z = 0.01f;
        Vector3 direction = -transform.forward;
        Quaternion orientation = transform.rotation;
        float dist = size.z;
        return Physics.BoxCastAll(center, halfSizeXY, direction, orientation, dist, layerMask,
            QueryTriggerInteraction.Ignore);
    }

    public void DrawCorners()
    {
        Gizmos.color = Color.black;
        Vector3 raycastDirection = -transform.up;
        var corners = GetBottomCorners();

        var hits = CornerRayCast();
        bool cornerHit = CheckCornerHit(hits);

        Gizmos.color = cornerHit ? rightColor : wrongColor;

        for (int i = 0; i < corners.Length; i++)
        {
            Vector3 corner = corners[i];
            RaycastHit hit = hits[i];

            if (hit.collider == null)
            {
                Gizmos.DrawRay(corner, raycastDirection * CORNER_RAYCAST_DISTANCE);
            }
            else
            {
                Gizmos.DrawLine(corner, hit.point);
            }
        }
    }

    public RaycastHit[] CornerRayCast()
    {
        // Entries for corners whose ray hits nothing keep a default hit with a null collider;
        // DrawCorners relies on this.
        RaycastHit[] hits = new RaycastHit[4];
        
        Vector3 raycastDirection = -transform.up;
        var corners = GetBottomCorners();

        for (int i = 0; i < corners.Length; i++)
        {
            Vector3 corner = corners[i];
            Physics.Raycast(corner, raycastDirection, out RaycastHit hit, CORNER_RAYCAST_DISTANCE, groundLayers, QueryTriggerInteraction.Ignore);
            hits[i] = hit;
        }

        return hits;
    }
    
    public bool CheckCornerHit()
    {
        return CheckCornerHit(CornerRayCast());
    }

    /// <summary>
    /// False unless all four rays hit ground. Then every distance must be within distanceTol of the
    /// mean, e.g. 1.0, 1.0, 1.0, 1.3: the mean is 1.075, 1.3 is 0.225 off and fails at 0.1.
    /// </summary>
    public bool CheckCornerHit(RaycastHit[] cornerRayCast)
    {
        if (!cornerRayCast.All(hit => hit.collider != null))
        {
            return false;
        }

        float averageDistance = cornerRayCast.Average(hit => hit.distance);

        return cornerRayCast.All(hit => Mathf.Abs(hit.distance - averageDistance) < distanceTol);
    }

    private Vector3[] GetBottomCorners()
    {
        Vector3[] corners = new Vector3[4];

        Transform t = transform;
        Vector3 down = -transform.up;

        var origin = transform.position;
        var halfSize = size / 2;
        // Moves down by half the height less offset.y, e.g. defaults 1 - 0.5 = 0.5. Corners 0 and
        // 1 are right and left at the front; 2 and 3 are the same corners size.z further back.
        var bottomCenter = origin + down * (halfSize.y - offset.y) + t.forward * offset.z;
        corners[0] = bottomCenter + t.right * (halfSize.x + offset.x);
        corners[1] = bottomCenter - t.right * (halfSize.x - offset.x);
        corners[2] = corners[0] - t.forward * size.z;
        corners[3] = corners[1] - t.forward * size.z;

        return corners;
    }

    /// <summary>
    /// Unity calls this when the component is added or reset in the inspector.
    /// </summary>
    private void Reset()
    {
        size = new Vector3(4f, 2f, 30f);
        offset = new Vector3(0, 0.5f, 0);
		layerMask = 1 << LayerMask.NameToLayer("Default");
		rightColor = Color.green;
		wrongColor = new Color(.94f, .5f, .5f, .7f);
		cubeWired = false;
		hitPointColor = Color.red;
		hitSize = 0.5f;
		hitWired = true;
        groundLayers = 1 << LayerMask.NameToLayer("Default");
        distanceTol = 0.1f;
    }
}
