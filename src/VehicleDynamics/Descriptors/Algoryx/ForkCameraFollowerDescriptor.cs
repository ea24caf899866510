/*
 * Inspector-set camera target transform, paired with the index of the follower camera.
 */
using UnityEngine;

namespace VehicleDynamics.Descriptors.Algoryx
{
    public class ForkCameraFollowerDescriptor : MonoBehaviour
    {
        [Header("Camera Target")]
        public Transform CameraTarget;

        [Header("Camera Index")]
        public int FollowerCameraIndex;
    }
}
