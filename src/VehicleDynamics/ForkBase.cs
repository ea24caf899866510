/*
 * Base for fork behaviours. It holds speeds, limits, inputs and the accumulated lift, shift and
 * tilt, which subclasses turn into rigidbody moves. Awake caches the first child's rigidbody and
 * pallet controller and subscribes to its events. Spawn completion resets the stop flags, fetches
 * the engine and gearbox, and calls SetModelTransform, which zeroes the accumulators and enables
 * updates. The Set…Input methods only store values that GatherInput scales by speed and deltaTime.
 * The pallet controller's stop event can lock lifting in one direction.
 */
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
    /// <summary>
    /// Direction reported by GetMovement, as last set by IsMoving.
    /// </summary>
    public enum Movement
    {
        UP = 0,
        DOWN = 1,
        L = 2,
        R = 3,
        PITCH_UP = 4,
        PITCH_DOWN = 5
    };

    public abstract class ForkBase : MonoBehaviour, IFork
    {
        private const float EXP_BASE = 10f;

        [Header("Fork speeds")]
        [SerializeField]
        protected float liftSpeed;
        [SerializeField]
        protected float slideShiftSpeed;
        [SerializeField]
        protected float forwardShiftSpeed;
        [SerializeField]
        protected float tiltSpeed;

        [Header("Fork limits")]
        [SerializeField]
        protected float maxLiftLimit;
        [SerializeField]
        protected float minLiftLimit;
        [SerializeField]
        protected float maxSlideShiftLimit;
        [SerializeField]
        protected float minSlideShiftLimit;
        [SerializeField]
        protected float maxForwardShiftLimit;
        [SerializeField]
        protected float minForwardShiftLimit;
        [SerializeField]
        protected float maxTiltLimit;
        [SerializeField]
        protected float minTiltLimit;

        [SerializeField]
        private Transform visual;

        protected Transform _physicsFork;
        protected Rigidbody _forkRigidbody;
        public float lerpFactor = 10;
        protected float _forkLiftInput;
        protected float _forkSlideShiftInput;
        protected float _forkForwardShiftInput;
        protected float _forkTiltInput;
        /// <summary>
        /// Position of the rigidbody in model space, captured at spawn and added to each computed
        /// offset so that motion is measured from the rest point.
        /// </summary>
        protected Vector3 _forkOffset;
        protected Transform _forkLiftModelTransform;
        /// <summary>
        /// Summed lift, side and forward deltas in the same units as the limits; reset to zero at
        /// spawn.
        /// </summary>
        protected Vector3 _acumTranslation;
        protected float _acumTilt;
        protected Vector3 _initialRigidBodyPosition;
        protected IVehicleService _vehicleService;
        public Vector3 deltaYZ;
        /// <summary>
        /// False from Awake until SetModelTransform; subclasses skip physics steps while it is
        /// false.
        /// </summary>
        protected bool _readyToUpdate;
        protected IEngine m_Engine;
        private IGearbox m_Gear;

        public float Lift { get; protected set; }
        public float Tilt { get; protected set; }
        public float SideShift { get; protected set; }
        public float ForwardShift { get; protected set; }
        public bool IsLifting { get; protected set; }
        public bool IsTitling { get; protected set; }
        public bool IsSideShifting { get; protected set; }
        public bool IsForwardShifting { get; protected set; }

        /// <summary>
        /// Change in the rigidbody's local y since Awake; after a spawn reset it reads 0.
        /// </summary>
        public float LiftInCm
        {
            get
            {
                return _forkRigidbody.transform.localPosition.y - _initialRigidBodyPosition.y;
            }
        }

        public bool TinesLights { get; protected set; }

        protected ForkPalletController _palletController;
        protected GameObject _palletIn;
        private bool _stopMovementDown;
        private bool _stopMovementUp;

        protected abstract void CheckLimits(ref float factorY, ref float factorX, ref float factorZ, ref float factorTilt);
        
        protected void OnDestroy()
        {
            if (_vehicleService != null)
            {
                _vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
            }
        }

        public Transform GetVisual()
        {
            return visual;
        }

        public Transform GetFork()
        {
            return _forkRigidbody.transform;
        }

        public ForkPalletController GetPalletController()
        {
            return _palletController;
        }

        /// <summary>
        /// The local variable named transform is the vehicle's IVehicleTransform, not this
        /// component's. Stops are cleared before repositioning, and the lights are gathered from
        /// the children on each spawn before being applied.
        /// </summary>
        protected virtual void HandleOnCompletedSpawn()
        {
            _stopMovementDown = false;
            _stopMovementUp = false;
            _palletIn = null;

            Transform t = _vehicleService.MainVehicle.Model3D.transform;

            IVehicleTransform transform = _vehicleService.MainVehicle.Dynamics.VehicleTransform;
            m_Engine = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            m_Gear = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();

            SetModelTransform(transform.Position, transform.Rotation, t);

            tinesLights = GetComponentsInChildren<Light>();
            SetTinesLights();
        }

        /// <summary>
        /// The rigidbody is reset before the offset is captured, so the offset is measured from the
        /// rest pose; readiness is set last.
        /// </summary>
        public void SetModelTransform(Vector3 pos, Quaternion rot, Transform t)
        {
            transform.position = pos;
            transform.rotation = rot;
            _forkRigidbody.transform.localPosition = _initialRigidBodyPosition;
            _acumTranslation = Vector3.zero;
            _acumTilt = 0;

            _forkLiftModelTransform = t;
            _forkOffset = t.InverseTransformPoint(_forkRigidbody.transform.position);

            _readyToUpdate = true;
        }

        protected virtual void GatherInput(out float factorY, out float factorX, out float factorZ, out float factorTilt)
        {
            // Example: liftSpeed 0.5, input 1 and deltaTime 0.02 give 0.01 per step.
            factorY = liftSpeed * _forkLiftInput * Time.deltaTime;
            factorX = slideShiftSpeed * _forkSlideShiftInput * Time.deltaTime;
            factorZ = forwardShiftSpeed * _forkForwardShiftInput * Time.deltaTime;
            factorTilt = tiltSpeed * _forkTiltInput * Time.deltaTime;
        }

        /// <summary>
        /// Only the blocked direction is zeroed: with the down stop set, -1 is stored as 0 while +1
        /// is stored as given. The stop flags are checked only when the input is set.
        /// </summary>
        public void SetLiftInput(float liftInput)
        {
            if (liftInput > 0 && _stopMovementUp)
            {
                _forkLiftInput = 0;
                return;
            }
            if (liftInput < 0 && _stopMovementDown)
            {
                _forkLiftInput = 0;
                return;
            }

            _forkLiftInput = liftInput;
        }

        public void SetTiltInput(float tiltInput)
        {
            _forkTiltInput = tiltInput;
        }

        public void SetSideShifter(float sideShifterInput)
        {
            _forkSlideShiftInput = sideShifterInput;
        }

        public void SetForwardShifter(float forwardShifterInput)
        {
            _forkForwardShiftInput = forwardShifterInput;
        }

        public void SetTinesPoint(bool tinesPointsInput)
        {
            TinesLights = tinesPointsInput;
            // Before the first spawn the array is null, so the value is only stored and is applied
            // at spawn.
            if (tinesLights != null)
            {
                SetTinesLights();
            }
        }

        /// <summary>
        /// Returns false when every input is zero. Later checks override earlier ones, so tilt wins
        /// over side shift and side shift over lift, while forward input sets no direction. Returns
        /// true only when deltaYZ x or y changed since the last true result, so a second call in
        /// the same step returns false.
        /// </summary>
        public bool IsMoving()
        {

            if (_forkLiftInput == 0 && _forkForwardShiftInput == 0 && _forkSlideShiftInput == 0 && _forkTiltInput == 0)
                return false;

            if (_forkLiftInput > 0)
                mov = Movement.UP;
            if (_forkLiftInput < 0)
                mov = Movement.DOWN;
            if (_forkSlideShiftInput > 0)
                mov = Movement.R;
            if (_forkSlideShiftInput < 0)
                mov = Movement.L;
            if (_forkTiltInput > 0)
                mov = Movement.PITCH_DOWN;
            if (_forkTiltInput < 0)
                mov = Movement.PITCH_UP;

            if (lastX != deltaYZ.x || lastY != deltaYZ.y)
            {
                lastX = deltaYZ.x;
                lastY = deltaYZ.y;
                return true;
            }
            return false;
        }

        public Movement GetMovement()
        {
            // Holds UP until IsMoving first gets past the all-zero check.
            return mov;
        }

        public event System.Action OnOutOfFrustum;
        private float lastX;
        private float lastY;
        private Movement mov;

        private void Awake()
        {
            _readyToUpdate = false;
            // Expects the first child to carry a Rigidbody and a ForkPalletController; otherwise
            // these lines throw.
            _physicsFork = transform.GetChild(0);
            _forkRigidbody = _physicsFork.GetComponent<Rigidbody>();
            _initialRigidBodyPosition = _forkRigidbody.transform.localPosition;
            _palletController = _physicsFork.GetComponent<ForkPalletController>();
            _palletController.OnPalletIn += HandleOnPalletIn;
            _palletController.OnPalletOut += HandleOnPalletOut;
            _palletController.OnStopMovement += HandleOnStopMovement;
        }

        /// <summary>
        /// Each event overwrites both flags: positive normal y stops lowering, negative stops
        /// raising, and zero clears both.
        /// </summary>
        private void HandleOnStopMovement(GameObject go, Vector3 normal)
        {
            _stopMovementDown = normal.y > 0;
            _stopMovementUp = normal.y < 0;
        }

        private void HandleOnPalletOut()
        {
            _palletIn = null;
        }

        private void HandleOnPalletIn(GameObject gameObject)
        {
            _palletIn = gameObject;
        }

        protected Light[] tinesLights;

        private void SetTinesLights()
        {
            foreach (Light tl in tinesLights)
            {
                tl.enabled = TinesLights;
            }
        }
    }
}
