/*
 * Points the base class's rigidbody sync at a Rigidbody chosen in the inspector, so every pose
 * sent, received and applied belongs to that body and not to one on this GameObject. Serialization
 * and client startup go straight to the base.
 */
using UnityEngine;

namespace UnityEngine.Networking
{
    public class VehicleRigidbodyChildSync : VehicleRigidbodySync
    {
        [SerializeField]
        Rigidbody child;

        protected override void Awake()
        {
            // Everything the base serializers and update steps do goes through m_RigidBody3D, so
            // it must point at the child before any of them run.
            m_RigidBody3D = child;

            m_PrevPosition = child.transform.position;
            m_PrevRotation = child.transform.rotation;
            m_PrevVelocity = Vector3.zero;
            if (localPlayerAuthority)
                m_LocalTransformWriter = new NetworkWriter();
        }

        private void UNetVersion() 
        {
         }
        public override bool OnSerialize(NetworkWriter writer, bool forceAll)
        {
            bool wroteSyncVarDirtyBits = false;
            bool result = base.OnSerialize(writer, forceAll);
            return wroteSyncVarDirtyBits || result;

        } 
        public override void OnDeserialize(NetworkReader reader, bool initialState) 
        {
            base.OnDeserialize(reader, initialState);
        }
        public override void PreStartClient()
        {
            base.PreStartClient();
        }
    }
}
