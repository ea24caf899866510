/*
 * Settings preset to the block-transform behaviour, with no extra fields.
 */
namespace TellaDor.Services.AWSCamera
{
    public class BlockTransformBehaviourData : AbstractCameraBehaviourData
    {        
        public BlockTransformBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.BLOCK_TRANSFORM;
        }
    }
}
