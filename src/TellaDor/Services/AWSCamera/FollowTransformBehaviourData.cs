/*
 * Settings preset to the parent-follow behaviour, with no extra fields.
 */
namespace TellaDor.Services.AWSCamera
{
    public class FollowTransformBehaviourData : AbstractCameraBehaviourData
    {
        public FollowTransformBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.PARENT_FOLLOW;
        }
    }
}
