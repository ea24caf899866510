using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors a traffic vehicle's wheel turn from the authority client onto the other clients. Only
/// the first front wheel is sent: front wheels take its whole rotation (spin and steering), back
/// wheels only its spin.
/// </summary>
public class TrafficVehicleWheelSync : NetAuthorityBehaviour
{
    public WheelsPivotDescriptor descriptor;

    protected override void NetStart()
    {
        if (ObjectUtil.IsNull(descriptor))
        {
            AddBehaviourToGameObject();
        }
    }

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(descriptor) || descriptor.FrontWheels.Count == 0 || ObjectUtil.IsNull(descriptor.FrontWheels[0]))
        {
            return;
        }

        CmdSendWheels(descriptor.FrontWheels[0].localRotation);
    }

    [Command(channel = 4)]
    private void CmdSendWheels(Quaternion rotation)
    {
        RpcReceiveWheels(rotation);
    }

    [ClientRpc(channel = 4)]
    private void RpcReceiveWheels(Quaternion rotation)
    {
        // The authority turns its own wheels and ignores the echo.
        if (hasAuthority || ObjectUtil.IsNull(descriptor))
        {
            return;
        }

        ApplyRotation(rotation);
    }

    private void ApplyRotation(Quaternion rotation)
    {
        foreach (Transform wheel in descriptor.FrontWheels)
        {
            if (ObjectUtil.IsNotNull(wheel))
            {
                wheel.localRotation = rotation;
            }
        }

        // Back wheels do not steer, so they keep only the spin around x.
        Vector3 spin = new Vector3(rotation.eulerAngles.x, 0f, 0f);
        foreach (Transform wheel in descriptor.BackWheels)
        {
            if (ObjectUtil.IsNotNull(wheel))
            {
                wheel.localEulerAngles = spin;
            }
        }
    }

    /// <summary>
    /// Only traffic vehicles whose graphics carry wheel pivots get this sync.
    /// </summary>
    protected override bool ShouldAddBehaviour()
    {
        WheelsPivotDescriptor wheels = GetComponent<WheelsPivotDescriptor>();
        return ObjectUtil.IsNotNull(GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>()) &&
               ObjectUtil.IsNotNull(wheels) && wheels.FrontWheels.Count > 0;
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<WheelsPivotDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 8;
    }
}
