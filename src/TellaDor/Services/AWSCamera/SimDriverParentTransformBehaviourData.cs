/*
 * Settings preset to the sim-driver behaviour, with the driving pivot set through the field.
 */
namespace TellaDor.Services.AWSCamera
{
    public class SimDriverParentTransformBehaviourData : AbstractCameraBehaviourData
    {
        public SimDriverParentTransformBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.SIM_DRIVER;
            this.pivotType = PIVOT_TYPE.DRIVING;
        }
    }
}
