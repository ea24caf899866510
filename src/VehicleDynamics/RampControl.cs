/*
 * Drives a ramp transform between retracted and extended from a signed input, moving and tilting
 * it relative to the pose captured in SetVehicle. Each Update runs a fixed pipeline: the input is
 * filtered by collision and block rules and fed to an InputControl. Its raw value drives two
 * CurveControls for offset and angle. The vehicle brakes are then blocked or released by ramp
 * position, and finally the status properties and MainState are refreshed. Several steps read
 * values from the previous frame's refresh, so the order matters.
 */
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// This class control a generic simple ramp that can be raised or lowered.
    /// It will have 2 transforms: base and ramp. For now it only modifies the position
    /// of the ramp transform based in the raw value given by a CurveControl.
    /// It uses a RampCollider.
    /// </summary>
    public class RampControl : MonoBehaviour, IRampControl, IVehicleReliant
    {
        private Transform rampTransform;

        /// <summary>
        /// Requested direction, held between frames: Extend and Retract set it to 1 or -1, and
        /// UpdateInput may overwrite it.
        /// </summary>
        [Range(-1f, 1.0f)]
        public float input;

        [SerializeField]
        public InputControl inputControl;

        [SerializeField]
        public CurveControl position;

        [SerializeField]
        public CurveControl rotation;

        /// <summary>
        /// Position at or above this counts as fully extended, so the ramp is reported Extended
        /// slightly before the curve end.
        /// </summary>
        [SerializeField]
        [Range(0.5f, 1.0f)]
        private float extendedThreshold = 0.95f;

        /// <summary>
        /// Once Position reaches this value the vehicle brakes are blocked; below it they are
        /// released.
        /// </summary>
        [SerializeField]
        [Range(0.0f, 0.5f)]
        private float blockBrakeThreshold = 0.1f;

        /// <summary>
        /// Pose captured at SetVehicle time; every later position and rotation is computed from it,
        /// not accumulated.
        /// </summary>
        private Vector3 firstLocalPos;
        private Quaternion firstLocalRot;
        private bool initialized;
        private RampCollider rampCollider;
        private IVehicleBrakes brakes;
        private bool brakesBlocked;

        public State MainState { get; private set; }

        public float Position { get; private set; }

        public bool IsFullyRetracted { get; private set; }

        public bool IsFullyExtended { get; private set; }

        public bool IsBlocked { get; private set; }

        public bool IsColliding { get; private set; }

        public bool IsMoving { get; private set; }

        public bool IsRetracting { get; private set; }

        public bool IsExtending { get; private set; }

        public Vector3 LocalPosition { get; private set; }

        public Quaternion LocalRotation { get; private set; }

        public event System.Action OnRetractingFailed;

        public bool IsRetractingFailed { get; private set; }

        public void SetVehicle(Vehicle vehicle)
        {
            // Searches children, including inactive ones, for the collider that supplies the ramp
            // transform whose pose is captured below.
            rampCollider = vehicle.VehicleBase.GetComponentInChildren<RampCollider>(true);
            rampCollider.Reset();
            rampTransform = rampCollider.RampTransform;
            inputControl.Init();
            firstLocalPos = rampTransform.localPosition;
            firstLocalRot = rampTransform.localRotation;
            IsBlocked = false;
            IsColliding = false;
            brakes = vehicle.GetInteriorComponent<IVehicleBrakes>();
            initialized = true;
        }

        /// <summary>
        /// Don't know the current position,
        /// but we know the direction. For now we use ambiguous, but should
        /// be something like MoveForward and MoveBack
        /// </summary>
        public void Extend()
        {
            input = 1.0f;
        }

        public void Retract()
        {
            input = -1.0f;
        }

        private void Update()
        {
            if (!initialized)
            {
                return;
            }

            UpdateInput();
            UpdatePosition();
            UpdateRotation();
            UpdateBrakesBlock();
            UpdateValues();
        }

        /// <summary>
        /// IsColliding comes from the previous frame's UpdateValues, and IsBlocked from Block and
        /// Unblock. Collision is checked first, so it takes priority over a block.
        /// </summary>
        private void UpdateInput()
        {
            float currentInput = input;
            if (IsColliding)
            {
                // When fully extended and touching something, further extension is dropped but
                // retraction or a stop passes. The stored input is left untouched.
                if (IsFullyExtended)
                {
                    currentInput = Mathf.Min(input, 0);
                }
                else
                {
                    // Colliding before full extension switches the stored input to -1, so the ramp
                    // keeps retracting after the contact ends, until new input arrives.
                    Retract();
                    currentInput = input;
                }
            }
            else if (IsBlocked)
            {
                // Retracting while blocked raises OnRetractingFailed only once, because the stored
                // input is then clamped to 0 and the next frame has nothing negative left. The
                // failure flag is set only if a handler is attached.
                if (input < 0f && OnRetractingFailed != null)
                {
                    OnRetractingFailed();
                    IsRetractingFailed = true;
                }
                input = Mathf.Max(input, 0);
                currentInput = input;
            }

            inputControl.Update(currentInput, Time.deltaTime);
        }

        private void UpdatePosition()
        {
            position.Update(inputControl.RawValue);
            // Slides the ramp from its start position along its initial forward axis by the curve
            // value.
            rampTransform.localPosition = firstLocalRot * Vector3.forward * position.RawValue + firstLocalPos;
        }

        private void UpdateRotation()
        {
            rotation.Update(inputControl.RawValue);
            // AngleAxis takes degrees, so the curve value is a tilt in degrees about the ramp's
            // initial local X axis.
            rampTransform.localRotation = firstLocalRot * Quaternion.AngleAxis(rotation.RawValue, Vector3.right);
        }

        private void UpdateBrakesBlock()
        {
            // Position here is the previous frame's value, since UpdateValues runs after this
            // step.
            if (Position < blockBrakeThreshold)
            {
                if (brakesBlocked)
                {
                    brakes.Unblock(this);
                    brakesBlocked = false;
                }
            }
            else
            {
                if (!brakesBlocked)
                {
                    brakes.Block(this);
                    brakesBlocked = true;
                }
            }
        }

        private void UpdateValues()
        {
            Position = inputControl.RawValue;
            IsFullyRetracted = Mathf.Approximately(Position, 0);
            IsFullyExtended = Position >= extendedThreshold;
            IsRetracting = inputControl.Delta < 0;
            IsExtending = inputControl.Delta > 0;
            IsMoving = IsRetracting || IsExtending;
            LocalPosition = rampTransform.localPosition;
            LocalRotation = rampTransform.localRotation;
            IsColliding = rampCollider.IsColliding;
            UpdateState();
        }

        /// <summary>
        /// Movement wins over resting position. A ramp standing still between fully retracted and
        /// the extended threshold, say at Position 0.5, is Inconsistent.
        /// </summary>
        private void UpdateState()
        {
            if (IsExtending)
            {
                MainState = State.Extending;
                return;
            }

            if (IsRetracting)
            {
                MainState = State.Retracting;
                return;
            }


            if (IsFullyRetracted)
            {
                MainState = State.Retracted;
                return;
            }

            if (IsFullyExtended)
            {
                MainState = State.Extended;
                return;
            }

            MainState = State.Inconsistent;
        }

        public void Block()
        {
            IsBlocked = true;
        }

        public void Unblock()
        {
            IsBlocked = false;
            IsRetractingFailed = false;
        }

        /// <summary>
        /// Also drops the brake hold through the brakes' own forced release. If Position is still
        /// at or past blockBrakeThreshold, the next Update blocks the brakes again.
        /// </summary>
        public void ForceUnblock()
        {
            IsBlocked = false;
            brakesBlocked = false;
            brakes.ForceUnblock();
            IsRetractingFailed = false;
        }

        public void ResetInputControl()
        {
            inputControl.ResetValues();
            input = 0f;
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the editor; it creates default
        /// controls only for fields that are still null.
        /// </summary>
        void Reset()
        {
            if (position == null)
            {
                position = new CurveControl();
                position.Reset();
            }

            if (rotation == null)
            {
                rotation = new CurveControl();
                rotation.Reset();
            }

            if (inputControl == null)
            {
                inputControl = new InputControl();
                inputControl.Reset();
            }
        }

        public enum State
        {
            Retracted,
            Extending,
            Extended,
            Retracting,
            Inconsistent
        }
    }
}
