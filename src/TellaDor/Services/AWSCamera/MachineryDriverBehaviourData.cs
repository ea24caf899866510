/*
 * Settings preset to bucket-follow behaviour, with the driving pivot set through the field.
 */
namespace TellaDor.Services.AWSCamera
{
    public class MachineryDriverBehaviourData : AbstractCameraBehaviourData
    {
        public MachineryDriverBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.BUCKET_FOLLOW;
            pivotType = PIVOT_TYPE.DRIVING;
        }
    }
}
