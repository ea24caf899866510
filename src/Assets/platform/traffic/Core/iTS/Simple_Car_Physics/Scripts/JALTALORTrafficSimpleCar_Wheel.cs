/*
 * Keeps a traffic car's visual wheel mesh in step with its WheelCollider. Initialize must run
 * first: it finds the parent Rigidbody, the WheelCollider on this object and the parent car
 * script, caches the wheel circumference and the visual wheel's starting local position, and
 * disables this component when the car uses super simple physics. Each Update then moves the
 * visual wheel to the collider's height and sets its rotation from the steer angle plus an
 * accumulated spin angle. The spin comes either from the collider's rpm or from the body's speed
 * along its forward axis.
 */
using UnityEngine;

namespace Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts
{
    public class JALTALORTrafficSimpleCar_Wheel : MonoBehaviour
    {
        private Rigidbody _vehicleRigidbody;

        [SerializeField]
        private Transform _visualWheelTransform;

        [Tooltip("Usamos la velocidad del vehículo en vez del WheelCollider para calcular el giro de la rueda")]
        [SerializeField]
        private bool _usesRigidBodySpeedForWheelsRotation;

        private WheelCollider _wheelCollider;
        private JALTALORTrafficSimpleCar _simpleCarScript;
        private float _suspensionTravel;
        private float RotationValue;
        private Vector3 _visualTransformInitialPosition;

        private float RotationMultiplier = 3f;

        private float _antiRollBarForce;
        private float _compression;
        /// <summary>
        /// Until Initialize sets this, OnEnable and Update return at once, so enabling the
        /// component earlier does nothing.
        /// </summary>
        private bool _initialized;
        
        private float wheelCircumference;

        public float AntiRollBarForce
        {
            get => _antiRollBarForce;
            set => _antiRollBarForce = value;
        }

        private Vector3 _newPosition = Vector3.zero;

        public float Compression => _compression;

        public Transform VisualWheelTransform
        {
            get => _visualWheelTransform;
            set => _visualWheelTransform = value;
        }

        public void OnEnable()
        {
            // On re-enable after initialization the visual wheel goes back to the local position
            // captured in Initialize.
            if (!_initialized || ObjectUtil.IsNull(_visualWheelTransform))
                return;
            _visualWheelTransform.localPosition = _visualTransformInitialPosition;
            wheelCircumference = 2f * Mathf.PI * _wheelCollider.radius;
        }

        public void Update()
        {
            if (!_initialized || ObjectUtil.IsNull(_visualWheelTransform))
                return;

            // Only the height follows the collider; x and z keep the visual wheel's own world
            // position.
            _newPosition.x = _visualWheelTransform.position.x;
            _newPosition.y = _wheelCollider.transform.position.y;
            _newPosition.z = _visualWheelTransform.position.z;
            _visualWheelTransform.position = _newPosition;
            
            // The spin applied here is the angle accumulated up to the previous frame; this
            // frame's increment is added afterwards.
            _visualWheelTransform.rotation =
                transform.rotation * Quaternion.Euler(RotationValue,_wheelCollider.steerAngle , 0);

            if (!_usesRigidBodySpeedForWheelsRotation)
            {
                // rpm is revolutions per minute, scaled by RotationMultiplier: at 60 rpm and 3x,
                // 180 degrees per second are added.
                RotationValue += _wheelCollider.rpm * RotationMultiplier * Time.deltaTime;
            }
            else
            {
                Vector3 velocity = _vehicleRigidbody.velocity;
                Vector3 forward = _vehicleRigidbody.transform.forward;
                // Signed speed along the forward axis, so driving in reverse spins the wheel
                // backwards.
                float m_speed = Vector3.Dot(velocity, forward);

                // Example: at 5 m/s with a 0.5 m radius the circumference is about 3.14 m, giving
                // about 1.59 rps, or about 573 degrees per second.
                float rps = m_speed / wheelCircumference;

                RotationValue += rps * Time.deltaTime * 360f; // Convertir rps a grados por segundo
            }
        }

        public void Initialize()
        {
            _vehicleRigidbody = transform.GetComponentInParent<Rigidbody>();
            _wheelCollider = GetComponent<WheelCollider>();
            _wheelCollider.enabled = true;
            _simpleCarScript = transform.GetComponentInParent<JALTALORTrafficSimpleCar>();
            _suspensionTravel = _wheelCollider.suspensionDistance;
            wheelCircumference = 2f * Mathf.PI * _wheelCollider.radius;

            if (ObjectUtil.IsNotNull(_visualWheelTransform))
            {
                _visualTransformInitialPosition = _visualWheelTransform.localPosition;
            }

            if (_simpleCarScript != null && _simpleCarScript.superSimplePhysics)
            {
                this.enabled = false;
            }

            _initialized = true;
        }
    }
}
