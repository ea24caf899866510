using UnityEngine;

namespace TellaDor.Signals
{
    /// <summary>
    /// Signal for when a spawn has been requested to the state machine
    /// </summary>
    public class SpawnRequestedSignalByTransform
    {
        /// <summary>
        /// Carries the transform to spawn at; position and rotation are read from it when it is
        /// handled, not copied here.
        /// </summary>
        public SpawnRequestedSignalByTransform(Transform value)
        {
            this.Value = value;
        }

        public Transform Value { get; private set; }
    }

    /// <summary>
    /// Signal for when a spawn has been requested to the state machine
    /// </summary>
    public class SpawnRequestedSignalByVectorQuaternion
    {
        /// <summary>
        /// Carries a fixed position and rotation, copied when the signal is created.
        /// </summary>
        public SpawnRequestedSignalByVectorQuaternion(Vector3 vector3, Quaternion quaternion)
        {
            Position = vector3;
            Rotation = quaternion;
        }

        public Vector3 Position { get; private set; }

        public Quaternion Rotation { get; private set; }
    }
}
