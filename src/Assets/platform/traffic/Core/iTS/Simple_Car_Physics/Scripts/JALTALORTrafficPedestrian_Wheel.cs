using UnityEngine;

namespace Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts
{
    /// <summary>
    /// The wheel a traffic pedestrian rolls on, as a traffic car does: the pedestrian's walk follows
    /// it, its animator's Speed (km/h, as for the route pedestrians) taken from the body's forward
    /// speed. The pedestrian mesh is created after the body, so its animator is looked for until
    /// found. Does nothing until Initialize has run.
    /// </summary>
    public class JALTALORTrafficPedestrian_Wheel : MonoBehaviour
    {
        private static readonly int SpeedId = Animator.StringToHash("Speed");

        private Rigidbody _pedestrianRigidbody;
        private WheelCollider _wheelCollider;
        private Animator _animator;
        private bool _initialized;

        public void Initialize()
        {
            _pedestrianRigidbody = transform.GetComponentInParent<Rigidbody>();
            _wheelCollider = GetComponent<WheelCollider>();
            if (_wheelCollider != null)
            {
                _wheelCollider.enabled = true;
            }
            _animator = null;
            _initialized = true;
        }

        public void Update()
        {
            if (!_initialized || ObjectUtil.IsNull(_pedestrianRigidbody))
                return;

            if (ObjectUtil.IsNull(_animator))
            {
                _animator = _pedestrianRigidbody.GetComponentInChildren<Animator>();
                if (ObjectUtil.IsNull(_animator))
                    return;
            }

            // Signed forward speed, so sideways sliding does not make the pedestrian walk; walking
            // backwards shows as standing. Example: 1.4 m/s forward gives Speed 5.04.
            float forwardSpeed = Vector3.Dot(_pedestrianRigidbody.velocity, _pedestrianRigidbody.transform.forward);
            _animator.SetFloat(SpeedId, Mathf.Max(0f, forwardSpeed) * 3.6f);
        }
    }
}
