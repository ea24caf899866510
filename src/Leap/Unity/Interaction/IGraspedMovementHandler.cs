/*
 * Receives a solved position and rotation for a grasped object, flagged on first grasp.
 */
using UnityEngine;

namespace Leap.Unity.Interaction {
    public interface IGraspedMovementHandler {

        void MoveTo(Vector3 solvedPosition, Quaternion solvedRotation, InteractionBehaviour interactionObj, bool justGrasped);

    }

}
