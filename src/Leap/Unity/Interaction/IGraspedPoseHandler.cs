/*
 * Keeps a set of controllers through add, remove and clear, and reports a grasped position and
 * rotation through out parameters.
 */
using UnityEngine;

namespace Leap.Unity.Interaction {
    public interface IGraspedPoseHandler {

        void AddController(InteractionController controller);

        void RemoveController(InteractionController controller);

        void ClearControllers();

        void GetGraspedPosition(out Vector3 position, out Quaternion rotation);

    }

}
