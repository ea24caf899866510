/*
 * Keeps a vehicle's rigidbody in step across the network. The server marks the object dirty every
 * fixed step, and OnSerialize writes drag, mass, inertia, pose, velocity and angular velocity in
 * one fixed order. Clients without authority read these back in OnDeserialize, put them straight
 * on the body and, each fixed step after the first update, reapply the target velocity and
 * rotation. A client with local authority instead sends the same layout in its own message every
 * sendInterval. m_LastClientSyncTime stays zero until an update has been read, and it decides
 * which pose the server relays and whether clients copy targets at all.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public class VehicleRigidbodySync : NetworkBehaviour
    {
        [SerializeField]
        float m_SendInterval = 0.1f;

        [SerializeField]
        ClientMoveCallback3D m_ClientMoveCallback3D;
        /// <summary>
        /// The callback may rewrite the received position, velocity and rotation through its ref
        /// parameters; returning false makes the server drop that update and keep its previous
        /// targets.
        /// </summary>
        public delegate bool ClientMoveCallback3D(ref Vector3 position, ref Vector3 velocity, ref Quaternion rotation);
        
        public float sendInterval
        {
            get { return m_SendInterval; }
            set { m_SendInterval = value; }
        }

        public ClientMoveCallback3D clientMoveCallback3D { get { return m_ClientMoveCallback3D; } set { m_ClientMoveCallback3D = value; } }

        protected Rigidbody m_RigidBody3D;

        Vector3 m_TargetSyncPosition;
        Vector3 m_TargetSyncVelocity;
    
        Quaternion m_TargetSyncRotation3D;
        Vector3 m_TargetSyncAngularVelocity3D;

        /// <summary>
        /// Time.time of the last applied update. Zero means none yet, and it is reset to zero on
        /// server start and on gaining authority.
        /// </summary>
        private float m_LastClientSyncTime;
        /// <summary>
        /// Time.time of this client's last send, compared against sendInterval in Update.
        /// </summary>
        private float m_LastClientSendTime;

        public Rigidbody rigidbody3D { get { return m_RigidBody3D; } }
    
        public Vector3 targetSyncPosition { get { return m_TargetSyncPosition; } }
   
        public Vector3 targetSyncVelocity { get { return m_TargetSyncVelocity; } }

        public Quaternion targetSyncRotation3D { get { return m_TargetSyncRotation3D; } }

        protected Vector3 m_PrevPosition;
        protected Quaternion m_PrevRotation;
        protected Vector3 m_PrevVelocity;
        /// <summary>
        /// Created in Awake only when localPlayerAuthority is set, and Update checks the same flag
        /// before SendTransform uses it.
        /// </summary>
        protected NetworkWriter m_LocalTransformWriter;

        /// <summary>
        /// Set once this client has deactivated the child wheel colliders, so that search runs a
        /// single time.
        /// </summary>
        private bool wheelsOff = false;

        void OnValidate()
        {
            if (m_SendInterval < 0.0f)
            {
                m_SendInterval = 0.0f;
            }
        }

        protected virtual void Awake() 
        {
            m_RigidBody3D = GetComponent<Rigidbody>();

            // cache these to avoid per-frame allocations.
            m_PrevPosition = m_RigidBody3D.transform.position;
            m_PrevRotation = m_RigidBody3D.transform.rotation;
            m_PrevVelocity = Vector3.zero;
            if (localPlayerAuthority)
                m_LocalTransformWriter = new NetworkWriter();
        }

        public override void OnStartServer()
        {
            // at the beginning, set a last sync value for server rpcs
            m_LastClientSyncTime = 0;
        }

        /// <summary>
        /// When the state is not initial, a packed flag comes before the payload: with no dirty
        /// bits only 0 is written and false is returned, otherwise 1 is written and the payload
        /// follows. The initial state has no flag and always carries a full payload.
        /// </summary>
        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (!initialState)
            {
                if (syncVarDirtyBits == 0)
                {
                    writer.WritePackedUInt32(0);
                    return false;
                }
                writer.WritePackedUInt32(1);
            }

            SerializeMode3D(writer);

            return true;
        }

        /// <summary>
        /// Drag, mass and inertia are written first. Once the server has received a client update,
        /// it then relays the targets; otherwise the live pose follows. Angular velocity ends both
        /// layouts.
        /// </summary>
        private void SerializeMode3D(NetworkWriter writer)
        {
            // Once the server has read a client update, it relays the received target position and
            // rotation instead of its own pose; the velocity is still the body's live value.
            if (isServer && m_LastClientSyncTime != 0)
            {
                writer.Write((double)m_RigidBody3D.angularDrag);
                writer.Write((double)m_RigidBody3D.mass);
                writer.Write((double)m_RigidBody3D.drag);
                writer.Write(m_RigidBody3D.inertiaTensor);
                writer.Write(m_RigidBody3D.inertiaTensorRotation);

                writer.Write(m_TargetSyncPosition);
                writer.Write(m_RigidBody3D.velocity);
                writer.Write(m_TargetSyncRotation3D);
            }
            else
            {
                writer.Write((double)m_RigidBody3D.angularDrag);
                writer.Write((double)m_RigidBody3D.mass);
                writer.Write((double)m_RigidBody3D.drag);
                writer.Write(m_RigidBody3D.inertiaTensor);
                writer.Write(m_RigidBody3D.inertiaTensorRotation);

                writer.Write(m_RigidBody3D.position);
                writer.Write(m_RigidBody3D.velocity);
                writer.Write(m_RigidBody3D.rotation);
            }

            // Angular velocity closes both layouts, for nine values in all, and UnserializeMode3D
            // reads them back in exactly this order.
            writer.Write(m_RigidBody3D.angularVelocity);

            // Records the pose just written as the previous state.
            m_PrevPosition = m_RigidBody3D.position;
            m_PrevRotation = m_RigidBody3D.transform.rotation;
            m_PrevVelocity = m_RigidBody3D.velocity;
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            // cache position for smoothing
            m_PrevPosition = m_TargetSyncPosition;
            m_PrevRotation = m_TargetSyncRotation3D;
            m_PrevVelocity = m_TargetSyncVelocity;

            // Before any update has arrived the targets still hold default values, so the previous
            // state comes from the live transform instead.
            if (m_LastClientSyncTime == 0)
            {
                m_PrevPosition = m_RigidBody3D.transform.position;
                m_PrevRotation = m_RigidBody3D.transform.rotation;
                m_PrevVelocity = Vector3.zero;
            }

            // host mode
            if (isServer && NetworkServer.localClientActive)
            {
                // When this server also runs a local client, it returns before reading, which
                // leaves the body and m_LastClientSyncTime untouched.
                return;
            }

            // Mirrors the flag that OnSerialize writes: 0 means the sender had nothing dirty and
            // no payload follows.
            if (!initialState && reader.ReadPackedUInt32() == 0)
                return;

            UnserializeMode3D(reader, initialState);


            // A nonzero time here lets FixedUpdateClient start copying targets and makes the
            // server relay targets in SerializeMode3D.
            m_LastClientSyncTime = Time.time;
        }

        private void UnserializeMode3D(NetworkReader reader, bool initialState)
        {
            // The side with authority keeps its own state but still reads all nine values, so the
            // reader ends past this object's payload.
            if (hasAuthority)
            {
                reader.ReadDouble();
                reader.ReadDouble();
                reader.ReadDouble();
                reader.ReadVector3();
                reader.ReadQuaternion();

                reader.ReadVector3();
                reader.ReadVector3();

                reader.ReadQuaternion();

                reader.ReadVector3();
                return;
            }

            // if there is a custom callback set, validate with that.
            if (isServer && m_ClientMoveCallback3D != null)
            {
                // On this path the server ignores the client's drag, mass and inertia and passes
                // only the pose to the callback.
                reader.ReadDouble();
                reader.ReadDouble();
                reader.ReadDouble();
                reader.ReadVector3();
                reader.ReadQuaternion();

                Vector3 position = reader.ReadVector3();
                Vector3 velocity = reader.ReadVector3();
                Quaternion rotation = reader.ReadQuaternion();

                // Accepted values, possibly changed by the callback, become the targets that the
                // steps below apply to the body.
                if (m_ClientMoveCallback3D(ref position, ref velocity, ref rotation))
                {
                    // use modified results
                    m_TargetSyncPosition = position;
                    m_TargetSyncVelocity = velocity;
                    m_TargetSyncRotation3D = rotation;
                }
                else
                {
                    // A rejected update leaves both the targets and the body unchanged.
                    return;
                }
            }
            else
            {
                // apply without modification
                m_RigidBody3D.angularDrag = (float)reader.ReadDouble();
                m_RigidBody3D.mass = (float)reader.ReadDouble();
                m_RigidBody3D.drag = (float)reader.ReadDouble();
                m_RigidBody3D.inertiaTensor = reader.ReadVector3();
                m_RigidBody3D.inertiaTensorRotation = reader.ReadQuaternion();

                m_TargetSyncPosition = reader.ReadVector3();
                m_TargetSyncVelocity = reader.ReadVector3();
                m_TargetSyncRotation3D = reader.ReadQuaternion();

                // Without a callback the received pose goes onto the body at once, without waiting
                // for FixedUpdateClient.
                m_RigidBody3D.position = m_TargetSyncPosition;
                m_RigidBody3D.rotation = m_TargetSyncRotation3D;
                m_RigidBody3D.velocity = m_TargetSyncVelocity;
            }

            // Angular velocity is read last on both accepted paths, matching its place at the end
            // of the layout.
            m_TargetSyncAngularVelocity3D = reader.ReadVector3();

            if (m_RigidBody3D == null)
            {
                return;
            }


            // A server with no client takes the pose directly and leaves angular velocity as it
            // is.
            if (isServer && !isClient)
            {
                m_RigidBody3D.position = m_TargetSyncPosition;
                m_RigidBody3D.rotation = m_TargetSyncRotation3D;
                m_RigidBody3D.velocity = m_TargetSyncVelocity;
                return;
            }

            // Both remaining branches set pose, velocity and angular velocity from the targets;
            // the nonzero case also sets position and rotation a second time.
            if (GetNetworkSendInterval() == 0)
            {
                m_RigidBody3D.position = m_TargetSyncPosition;
                m_RigidBody3D.velocity = m_TargetSyncVelocity;

                m_RigidBody3D.rotation = m_TargetSyncRotation3D;
                m_RigidBody3D.angularVelocity = m_TargetSyncAngularVelocity3D;
            }
            else
            {
                m_RigidBody3D.position = m_TargetSyncPosition;
                m_RigidBody3D.velocity = m_TargetSyncVelocity;

                m_RigidBody3D.rotation = m_TargetSyncRotation3D;
                m_RigidBody3D.angularVelocity = m_TargetSyncAngularVelocity3D;

                m_RigidBody3D.position = m_TargetSyncPosition;
                m_RigidBody3D.rotation = m_TargetSyncRotation3D;
            }
        }

        /// <summary>
        /// On a host both calls run in the same fixed step.
        /// </summary>
        void FixedUpdate()
        {
            if (isServer)
            {
                FixedUpdateServer();
            }

            if (isClient)
            {
                FixedUpdateClient();
            }
        }

        private void FixedUpdateServer()
        {
            // While the bits are clean, one dirty bit is set every fixed step, so the server keeps
            // sending its current state; an object still dirty is left alone.
            if (syncVarDirtyBits != 0)
            {
                return;
            }

            if (!NetworkServer.active)
            {
                return;
            }

            if (!isServer)
            {
                return;
            }
            

            if (GetNetworkSendInterval() == 0)
            {
                return;
            }

            SetDirtyBit(1u);
        }

        private void FixedUpdateClient()
        {
            // There is nothing to follow until OnDeserialize has read an update.
            if (m_LastClientSyncTime == 0)
            {
                return;
            }


            if (!NetworkServer.active && !NetworkClient.active)
            {
                return;
            }

            if (!isServer && !isClient)
            {
                return;
            }

            if (GetNetworkSendInterval() == 0)
            {
                return;
            }

            // A client with authority drives its own body and sends it, rather than following
            // targets.
            if (hasAuthority)
            {
                return;
            }

            // Each fixed step copies only the target velocity and rotation; on a client, position
            // changes only when an update is read.
            InterpolateTransformMode3D();
            // The first time a client without authority follows targets, every active child
            // WheelCollider object is deactivated; wheelsOff stops this from repeating.
            if (isClient && !wheelsOff)
            {
                WheelCollider[] wheels = GetComponentsInChildren<WheelCollider>();

                if (wheels != null)
                {
                    foreach(WheelCollider wheelcollider in wheels)
                    {
                        wheelcollider.gameObject.SetActive(false);
                    }
                }

                wheelsOff = true;
            }
        }

        private void InterpolateTransformMode3D()
        {
                m_RigidBody3D.velocity = m_TargetSyncVelocity;
                m_RigidBody3D.rotation = m_TargetSyncRotation3D;
        }

        /// <summary>
        /// Only a client that has authority over a local-player-authority object, and is not
        /// running a server, sends its own state.
        /// </summary>
        void Update()
        {
            if (!hasAuthority)
            {
                return;
            }

            if (!localPlayerAuthority)
            {
                return;
            }

            if (NetworkServer.active)
            {
                return;
            }

            // Example: with sendInterval 0.1 and the last send at 2.00 s, a frame at 2.05 s skips,
            // and one at 2.12 s sends and records 2.12.
            if (Time.time - m_LastClientSendTime > GetNetworkSendInterval())
            {
                SendTransform();
                m_LastClientSendTime = Time.time;
            }
        }

        [Client]
        private void SendTransform()
        {
            if (!NetworkClient.active)
            {
                Debug.LogWarning("[Client] function 'System.Void UnityEngine.Networking.VehicleRigidbodySync::SendTransform()' called on server");
                return;
            }

            if (ClientScene.readyConnection == null)
                return;

            // The message holds netId followed by the same nine-value layout that SerializeMode3D
            // writes for OnSerialize.
            m_LocalTransformWriter.StartMessage(MsgType.LocalPlayerTransform);
            m_LocalTransformWriter.Write(netId);
            SerializeMode3D(m_LocalTransformWriter);

            if (m_RigidBody3D != null)
            {
                m_PrevPosition = m_RigidBody3D.position;
                m_PrevRotation = m_RigidBody3D.rotation;
                m_PrevVelocity = m_RigidBody3D.velocity;
            }
            else
            {
                m_PrevPosition = m_RigidBody3D.transform.position;
                m_PrevRotation = m_RigidBody3D.transform.rotation;
            }

            m_LocalTransformWriter.FinishMessage();

            // The message goes on the unreliable default channel, so a lost message is not resent
            // and the next send carries newer state.
            ClientScene.readyConnection.SendWriter(m_LocalTransformWriter, GetNetworkChannel());
        }

        public override int GetNetworkChannel() { return Channels.DefaultUnreliable; }
        public override float GetNetworkSendInterval() { return m_SendInterval; }

        public override void OnStartAuthority()
        {
            // Resets the sync time as OnStartServer does, so the next OnDeserialize again takes
            // its previous state from the live transform.
            m_LastClientSyncTime = 0;

        }


        public override void PreStartClient() { }

        void UNetVersion() {}
    }
}
