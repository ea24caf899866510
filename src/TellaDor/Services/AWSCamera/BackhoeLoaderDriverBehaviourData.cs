/*
 * Backhoe driver camera settings, preset to the rotating-seat behaviour with the driving pivot.
 */
namespace TellaDor.Services.AWSCamera
{
    public class BackhoeLoaderDriverBehaviourData : AbstractCameraBehaviourData
    {  
        public BackhoeLoaderDriverBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.ROTATING_SEAT;
            PivotType = PIVOT_TYPE.DRIVING;
        }              
    }
}
