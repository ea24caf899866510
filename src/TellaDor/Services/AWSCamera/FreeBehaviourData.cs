/*
 * Settings for the free camera: per-axis look sensitivity and damping, movement speed and damping,
 * and vertical and horizontal minimum and maximum limits, with defaults set here.
 */
namespace TellaDor.Services.AWSCamera
{
    public class FreeBehaviourData : AbstractCameraBehaviourData
    {
        #region Unity Editor Fields
        public float sensitivityH = 5f;
        public float sensitivityV = 5f;
        public float dampingH = 4f;
        public float dampingV = 4f;
        public float moveSpeed = 15f;
        public float moveDamping = 5f;
        public float minV = -80f;
        public float maxV = 80f;
        public float minH = -180f;
        public float maxH = 180f;      
        #endregion

        public FreeBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.FREE;
        }
    }
}
