using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using VehiclePhysics;

/// <summary>
/// Streams each wheel's spin (angular position and velocity) and steer angle from the owner, then
/// a closing timestamp; other clients apply a snapshot only once its stream is closed, so the wheels
/// of one snapshot always change together.
/// </summary>
public class VehicleWheelSync : NetAuthorityBehaviour
{
    [Serializable]
    public class SyncableWheel
    {
        public VPWheelCollider physicWheel;
        public float angularPosition;
        public float angularVelocity;
        public float steerAngle;

        public SyncableWheel(VPWheelCollider physicWheel)
        {
            this.physicWheel = physicWheel;
        }
    }

    [SerializeField] protected List<SyncableWheel> wheels = new List<SyncableWheel>();

    protected VehicleBase vehicleBase;

    /// <summary>
    /// The last snapshot closed by the owner, in the owner's clock.
    /// </summary>
    public float LastTimeStamp { get; private set; }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<WheelsDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        wheels.Clear();
        foreach (VPWheelCollider wheel in GetComponentsInChildren<VPWheelCollider>(true))
        {
            wheels.Add(new SyncableWheel(wheel));
        }
    }

    protected override void DefaultConfiguration()
    {
    }

    protected override void NetStart()
    {
        vehicleBase = GetComponentInChildren<VehicleBase>(true);
    }

    protected override void NetUpdate()
    {
        SendWheels(Time.unscaledTime);
    }

    /// <summary>
    /// Steer angles come from the vehicle's wheel states when they line up with the wheels; 0
    /// otherwise.
    /// </summary>
    protected virtual void SendWheels(float timeStamp)
    {
        for (var i = 0; i < wheels.Count; i++)
        {
            var physicWheel = wheels[i].physicWheel;
            if (ObjectUtil.IsNull(physicWheel))
            {
                continue;
            }
            CmdSendWheel(i, physicWheel.angularPosition, physicWheel.angularVelocity, SteerAngle(i));
        }

        CmdFinishStream(timeStamp);
    }

    private float SteerAngle(int i)
    {
        if (ObjectUtil.IsNull(vehicleBase) || vehicleBase.wheelState == null || i >= vehicleBase.wheelState.Length)
        {
            return 0f;
        }
        var state = vehicleBase.wheelState[i];
        return state != null && state.wheelCol == wheels[i].physicWheel ? state.steerAngle : 0f;
    }

    #region RPCSync
    [Command(channel = 4)]
    protected void CmdSendWheel(int i, float angularPosition, float angularVelocity, float steerAngle)
    {
        RpcReceiveWheel(i, angularPosition, angularVelocity, steerAngle);
    }

    [ClientRpc(channel = 4)]
    protected void RpcReceiveWheel(int i, float angularPosition, float angularVelocity, float steerAngle)
    {
        // A sender with more wheels than this client knows is ignored rather than throwing.
        if (hasAuthority || i < 0 || i >= wheels.Count)
        {
            return;
        }
        wheels[i].angularPosition = angularPosition;
        wheels[i].angularVelocity = angularVelocity;
        wheels[i].steerAngle = steerAngle;
    }
    #endregion

    #region RPCStreamEnd
    [Command(channel = 4)]
    protected void CmdFinishStream(float timeStamp)
    {
        RpcFinishStream(timeStamp);
    }

    [ClientRpc(channel = 4)]
    protected void RpcFinishStream(float timeStamp)
    {
        // Late snapshots are dropped, so the wheels never step back in time.
        if (hasAuthority || timeStamp < LastTimeStamp)
        {
            return;
        }
        LastTimeStamp = timeStamp;
        foreach (var wheel in wheels)
        {
            if (ObjectUtil.IsNull(wheel.physicWheel))
            {
                continue;
            }
            wheel.physicWheel.angularPosition = wheel.angularPosition;
            wheel.physicWheel.angularVelocity = wheel.angularVelocity;
        }
    }
    #endregion
}
