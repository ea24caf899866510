/*
 * Settings preset to the VR behaviour, with the driving pivot set through the field.
 */
namespace TellaDor.Services.AWSCamera
{
    public class VRBehaviourData : AbstractCameraBehaviourData
    {
        public VRBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.VR;
            pivotType = PIVOT_TYPE.DRIVING;
        }
    }
}
