/*
 * Settings preset to the parent behaviour, with no extra fields.
 */
namespace TellaDor.Services.AWSCamera
{
    public class ParentTransformBehaviourData : AbstractCameraBehaviourData
    {        
        public ParentTransformBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.PARENT;
        }
    }
}
