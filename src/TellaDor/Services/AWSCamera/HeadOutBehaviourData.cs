/*
 * Settings preset to the head-out behaviour, using the head-out pivot type.
 */
namespace TellaDor.Services.AWSCamera
{
    public class HeadOutBehaviourData : AbstractCameraBehaviourData
    {
        public HeadOutBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.HEAD_OUT;
            PivotType = PIVOT_TYPE.HEAD_OUT;
        }
    }
}
