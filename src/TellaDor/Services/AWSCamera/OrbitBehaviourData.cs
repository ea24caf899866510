/*
 * Orbit camera settings: starting distance, horizontal and vertical speeds, zoom speed, vertical
 * and distance limits, and damping for the orbit and for the distance, all with defaults set here.
 */
namespace TellaDor.Services.AWSCamera
{
    public class OrbitBehaviourData : AbstractCameraBehaviourData
    {
        #region Unity Editor Fields
        public float Distance = 10f;
        public float xSpeed = 5;
        public float ySpeed = 2.5f;
        public float distSpeed = 10f;
        public float yMinLimit = -20f;
        public float yMaxLimit = 80f;
        public float distMinLimit = 5f;
        public float distMaxLimit = 50f;
        public float orbitDamping = 4f;
        public float distDamping = 4f;
        #endregion
        public OrbitBehaviourData() : base()
        {
            Behaviour = CAMERA_BEHAVIOUR.ORBITAL;
        }
    }
}
