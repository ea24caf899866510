/*
 * Settings preset to the detached sim-driver behaviour, with the driving pivot set through the
 * field.
 */
namespace TellaDor.Services.AWSCamera
{
    public class MotorBikeDriverBehaviourData : AbstractCameraBehaviourData
    {
        public MotorBikeDriverBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.SIM_DRIVER_DETACHED;
            pivotType = PIVOT_TYPE.DRIVING;
        }
    }
}
