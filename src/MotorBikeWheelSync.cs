/// <summary>
/// Sends each motorbike wheel's angular position and angular velocity through the inherited
/// wheel-sync Command, always passing 0 as the third value. It then closes the batch with the
/// timestamp.
/// </summary>
public class MotorBikeWheelSync : VehicleWheelSync
{
    protected override void SendWheels(float timeStamp)
    {
        for (var i = 0; i < wheels.Count; i++)
        {
            var physicWheel = wheels[i].physicWheel;
            CmdSendWheel(i, physicWheel.angularPosition, physicWheel.angularVelocity, 0);
        }

        // Sent only after every wheel, so the stream is closed once per call and carries that
        // call's timestamp.
        CmdFinishStream(timeStamp);
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<MotorbikeWheelDescriptor>());
    }
}
