/*
 * Replay helpers for stripping components while keeping the Transform and replay-related parts,
 * and for detecting whether transforms have moved.
 */
using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services.AWSCamera;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

public static class ReplayUtils
{
    /// <summary>
    /// Returns only the components whose DestroyImmediate threw. Transforms and replay components
    /// are skipped, so they are neither destroyed nor returned.
    /// </summary>
    public static List<Component> DestroyComponents(List<Component> componentsToDestroy)
    {
        var componentsNotRemoved = new List<Component>();
        foreach (var componentToDestroy in componentsToDestroy)
        {
            if (componentToDestroy is Transform ||
                componentToDestroy.IsReplayComponent()) continue;
            try
            {
                UnityEngine.Object.DestroyImmediate(componentToDestroy, false);
            }
            catch (Exception e)
            {
                componentsNotRemoved.Add(componentToDestroy);
            }
        }

        return componentsNotRemoved;
    }

    public static bool IsReplayComponent(this Component component)
    {
        return (component is ReplayIdentity || component is RegistrableIdentity ||
                component is IReplayRecorder || component is IReplayPlayer || component is Pivot);
    }
    
    public static bool HasMoved(this Transform currentPosition, ReplayTransformData prevPosition)
    {
        
        // Movement counts when either distance exceeds 0.00001. A shift of 0.00002 units counts as
        // moved, and 0.000005 does not.
        return Vector3.Distance(currentPosition.position, prevPosition.Position) > 0.00001f || Vector3.Distance(currentPosition.eulerAngles, prevPosition.Rotation) > 0.00001f;
    }

    /// <summary>
    /// Reads and clears Unity's hasChanged flag. A second call returns false until the transform
    /// changes again, and the flag is consumed for any other reader too.
    /// </summary>
    public static bool HasMoved(this Transform transform)
    {
        var hasChanged = transform.hasChanged;
        transform.hasChanged = false;
        return hasChanged;
    }

    /// <summary>
    /// Stops at the first moved transform, so later transforms keep their hasChanged flags set. An
    /// empty list returns false.
    /// </summary>
    public static bool AnyHasMoved(this List<Transform> transform)
    {
        foreach (var transformItem in transform)
        {
            if (transformItem.HasMoved())
                return true;
        }

        return false;
    }
}
