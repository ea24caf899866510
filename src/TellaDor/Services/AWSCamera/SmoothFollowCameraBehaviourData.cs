/*
 * Smooth-follow settings carrying distance, height and the two damping values, preset to the
 * external pivot type.
 */
namespace TellaDor.Services.AWSCamera
{
    public class SmoothFollowCameraBehaviourData : AbstractCameraBehaviourData
    {
        public float Distance;
        public float Height;
        public float HeightDamping;
        public float RotationDamping;

        public SmoothFollowCameraBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.SMOOTH_FOLLOW;
            pivotType = PIVOT_TYPE.EXTERNAL;
        }
    }
}
