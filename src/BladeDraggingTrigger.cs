/*
 * Counts the ground-layer colliders ("P_Ground" or "P_GroundTerrain") that overlap this trigger.
 * It raises onDragging(true) on the first contact and onDragging(false) when the last one leaves
 * or the component is disabled, so several overlapping ground pieces read as one continuous
 * contact.
 */
using System;
using UnityEngine;

public class BladeDraggingTrigger : MonoBehaviour
{
    public event Action<bool> onDragging;

    private int pGroundLayer;
    private int pGroundTerrainLayer;

    /// <summary>
    /// Number of ground colliders inside the trigger. Example: enter A (event true, count 1), enter
    /// B (count 2, no event), exit A (count 1, no event), exit B (count 0, event false).
    /// </summary>
    private int groundContactCount;

    public void Start()
    {
        pGroundLayer = LayerMask.NameToLayer("P_Ground");
        pGroundTerrainLayer = LayerMask.NameToLayer("P_GroundTerrain");
    }

    public void OnTriggerEnter(Collider otherCollider)
    {
        var otherLayer = otherCollider.gameObject.layer;
        if (otherLayer != pGroundLayer && otherLayer != pGroundTerrainLayer)
        { 
            return;
        }

        if (groundContactCount == 0)
        {
            onDragging?.Invoke(true);
        }
        
        groundContactCount++;
    }
    
    public void OnTriggerExit(Collider otherCollider)
    {
        var otherLayer = otherCollider.gameObject.layer;
        if (otherLayer != pGroundLayer && otherLayer != pGroundTerrainLayer)
        { 
            return;
        }
        
        groundContactCount--;

        // Clamp so an exit with no matching enter cannot push the count negative and block the
        // next true event.
        if (groundContactCount < 0)
        {
            groundContactCount = 0;
        }
        
        if (groundContactCount == 0)
        {
            onDragging?.Invoke(false);
        }
    }

    /// <summary>
    /// Announces the end of dragging only if it was active, and resets the count so a later enable
    /// starts with no contact.
    /// </summary>
    public void OnDisable()
    {
        if (groundContactCount > 0)
        {
            onDragging?.Invoke(false);
            groundContactCount = 0;
        }
    }

    public bool IsDragging()
    {
        return groundContactCount > 0;
    }
}
