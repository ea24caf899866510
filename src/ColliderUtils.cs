/*
 * Finds spatial facts about a GameObject from the world-space bounding boxes of its child
 * colliders: a forward reach point, whether a point is inside, whether two objects overlap, and
 * the most forward collider in a list. Every query compares axis-aligned Collider.bounds, so
 * results follow boxes rather than exact shapes. Two methods turn or move a transform for a while
 * to read bounds in a chosen frame, then restore it before returning. The two overlap checks
 * switch colliders' enabled flags as they go.
 */
using System.Linq;
using UnityEngine;

public static class ColliderUtils
{
    public static Vector3 FarestForwardPointDefinedByColliders(GameObject gameObject)
    {
        var parent = gameObject.transform;
        // Trigger colliders are dropped, so an object with only triggers falls back to its own
        // position.
        var colliders = gameObject.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger).ToArray();

        if (colliders.Length == 0) { return parent.position; }

        // Starting at the parent's own z keeps the displacement at zero or above, so the returned
        // point is never behind the parent.
        var maxZ = parent.position.z;
        var forward = parent.forward;
        var rotation = parent.rotation;
        
        // Turning the parent to face world +Z lines its forward up with the world z axis, so the
        // largest bounds.max.z measures reach along forward; child colliders turn with it.
        parent.forward = Vector3.forward;
        foreach (var collider in colliders)
        {
            var bounds = collider.bounds;
            if (bounds.max.z > maxZ)
            {
                maxZ = bounds.max.z;
            }
        }

        var displacement = maxZ - parent.position.z;
        parent.rotation = rotation;

        // The reach is laid along the forward saved before the turn, e.g. a parent at z 2 with a
        // max z of 5 gives a point 3 units along the original forward.
        return parent.position + forward * displacement;
    }

    public static bool IsPointInsideGameObjectColliders(GameObject go, Vector3 position)
    {
        var colliders = go.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger).ToArray();

        if (colliders.Length == 0) { return false; }
        
        // Bounds.Contains tests the box, so a point in a box corner that lies outside a sphere
        // collider still counts as inside.
        return colliders.Any(collider => collider.bounds.Contains(position));
    }

    public static bool AreGameObjectCollidersOverlapping(GameObject gameObject, GameObject other, bool triggersIncluded = true)
    {
        // Passing true also gathers colliders on inactive children.
        var myColliders = gameObject.GetComponentsInChildren<Collider>(true);
        var otherColliders = other.GetComponentsInChildren<Collider>(true);

        if (!triggersIncluded)
        {
            myColliders = myColliders.Where(x=> !x.isTrigger).ToArray();
            otherColliders = otherColliders.Where(x => !x.isTrigger).ToArray();
        }

        foreach (var myCollider in myColliders)
        {
            // Each own collider is switched on only for its tests and off afterwards, so on return
            // every collider gathered from gameObject is disabled, whatever its earlier state; the
            // other object's colliders are left as they were.
            myCollider.enabled = true;
            foreach (var otherCollider in otherColliders)
            {
                if (myCollider.bounds.Intersects(otherCollider.bounds))
                {
                    myCollider.enabled = false;
                    return true;
                }
            }
            myCollider.enabled = false;
        }
        
        return false;
    }

    public static Collider MostForwardCollider(System.Collections.Generic.IList<Collider> colliders, Transform parent)
    {
        if (colliders.Count == 0)
        {
            return null;
        }
        if (colliders.Count == 1)
        {
            return colliders[0];
        }
        
        // Store the parent original position and reset it to 0,0,0 temporarily
        // This is helpful since it allows us to order them locally
        var currentRotation = parent.rotation;
        var currentPosition = parent.position;
        parent.rotation = Quaternion.identity;
        parent.position = Vector3.zero;
        
        // Only a strictly larger max z replaces the pick, so on a tie the earlier collider in the
        // list wins; with zero or one collider the parent is never moved.
        var maxCollider = colliders[0];

        var maxZ = maxCollider.bounds.max.z;

        for (var i = 1; i < colliders.Count; i++)
        {
            var collider = colliders[i];
            float currentMaxZ = collider.bounds.max.z;
            if (currentMaxZ > maxZ)
            {
                maxZ = currentMaxZ;
                maxCollider = collider;
            }
        }
        
        // Restore original parent position and rotation
        parent.rotation = currentRotation;
        parent.position = currentPosition;
        
        return maxCollider;
    }
    
    public static bool AreGameObjectCollidersWithLocalTagOverlapping(GameObject remoteGO, GameObject localGO, LayerMask layerMask)
    {
        var remotesCollider = remoteGO.GetComponentsInChildren<Collider>(true);
        var localsColliders = localGO.GetComponentsInChildren<Collider>(true);
        // Keeps local colliders whose layer bit is set in the mask, e.g. a collider on layer 8
        // passes only if bit value 256 is set.
        localsColliders = localsColliders.Where(x => (layerMask.value & (1 << x.gameObject.layer)) != 0).ToArray();

        foreach (var remoteCollider in remotesCollider)
        {
            // Remote colliders get the same on-then-off handling as in
            // AreGameObjectCollidersOverlapping, so all of them end disabled.
            remoteCollider.enabled = true;
            foreach (var localCollider in localsColliders)
            {
                if (remoteCollider.bounds.Intersects(localCollider.bounds))
                {
                    remoteCollider.enabled = false;
                    return true;
                }
            }
            remoteCollider.enabled = false;
        }
        
        return false;
    }
}
