/*
 * Settings preset to fork-follow behaviour, with the driving pivot set through the field.
 */
namespace TellaDor.Services.AWSCamera
{
    public class LiftDriverBehaviourData : AbstractCameraBehaviourData
    {
        public LiftDriverBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.FORK_FOLLOW;
            pivotType = PIVOT_TYPE.DRIVING;
        }
    }

}
