/*
 * Settings preset to the clone-transform behaviour, with no extra fields.
 */
namespace TellaDor.Services.AWSCamera
{
    public class SimpleCameraBehaviourData : AbstractCameraBehaviourData
    {        
        public SimpleCameraBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.CLONE_TRANSFORM;
        }      
    }
}
