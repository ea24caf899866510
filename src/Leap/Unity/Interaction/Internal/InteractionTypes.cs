/*
 * Declares a grasped-movement event signature carrying the old and new positions and rotations
 * plus the list of grasping controllers, and a mode choosing left, right or custom hand data.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Leap.Unity.Interaction.Internal {
    public delegate void GraspedMovementEvent(Vector3 oldPosition, Quaternion oldRotation,
                                               Vector3 newPosition, Quaternion newRotation,
                                               List<InteractionController> graspingControllers);
}

namespace Leap.Unity.Interaction {

    public enum HandDataMode {
        PlayerLeft,
        PlayerRight,
        Custom
    }
}
