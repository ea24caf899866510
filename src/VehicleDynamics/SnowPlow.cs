/*
 * Drives a plow's hydraulic lift and the snow resistance it causes. LiftInput moves the lift
 * within limits whose lower bound drops during a hydraulic failure or floating mode. The resulting
 * height sets how much snow reaches the blades, and the drag from both blades is applied to the
 * vehicle rigidbody in FixedUpdate. The component disables itself in Awake until SetVehiclePhysics
 * supplies the vehicle. Input setters are gated by BladeControlEnabled, and lift is also gated by
 * the failure and floating states.
 */
using System;
using UnityEngine;
using Zenject;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class SnowPlow : MonoBehaviour, ISnowPlow, IVehiclePhysicsReliant
    {
        [SerializeField]
        private SnowPlowType type;
        [SerializeField]
        private float maxLiftSpeed = 5f;
        [SerializeField]
        private float maxDescendSpeed = 5f;
        [SerializeField, Range(0.0f, 1.0f)]
        private float initialTurnPercentage;
        [SerializeField, Range(0.0f, 1.0f)]
        private float initialLiftPercentage;
        [SerializeField]
        private Vector2 liftLimits;
        [SerializeField]
        private float forwardPos;
        [SerializeField]
        private float forceCorrectorFactor = 0.5f;
        [Header("Hydraulic Failure")]
        [SerializeField]
        private float minLiftInFailure = -0.16f;
        [Header("Floating mode")]
        [SerializeField]
        private float floatingModeLiftHeight = -0.04f;
        [SerializeField]
        private Blade leftBlade;
        [SerializeField]
        private Blade rightBlade;
        [SerializeField]
        private float snowDensity;
        public SaltSpreader saltSpreader;

        public event Action OnChangeBladeMode;

        private Vector2 currentLimits = Vector2.zero;
        private float snowHeight;
        private float snowDiff;
        private VehiclePhysics.VehicleBase vehicle;

        public SnowPlowType Type { get { return type; } }
        public float LiftInput { get; private set; }
        public float LiftPercentage { get; private set; }
        public float LiftSpeed { get; private set; }
        public float Lift { get; private set; }
        public float LiftFromMinimum { get; private set; }
        public float Range { get; private set; }
        public Vector3 Position { get { return transform.position; } }
        public Vector3 Forward { get { return transform.forward; } }
        public IBlade LeftBlade { get { return leftBlade; } }
        public IBlade RightBlade { get { return rightBlade; } }
        public float Force { get; private set; }
        public float DragCoefficient { get; private set; }
        public bool IsInFloatingMode { get; private set; }
        public bool IsHydraulicFailure { get; private set; }
        public bool BladeControlEnabled { get; private set; }
        public ISaltSpreader SaltSpreader { get { return saltSpreader; } }

        private void Awake()
        {
            // Update and FixedUpdate dereference vehicle, so they stay off until SetVehiclePhysics
            // runs.
            enabled = false;
            currentLimits.x = liftLimits.x;
            currentLimits.y = liftLimits.y;
            // Percentage 0 is the upper limit. Limits (-0.2, 0.5) at 0.4 give 0.5 - 0.28 = 0.22.
            Lift = Mathf.Lerp(currentLimits.y, currentLimits.x, initialLiftPercentage);
            saltSpreader.Init();
            ConfigureBlades();
        }

        void ConfigureBlades()
        {
            leftBlade.Configure(-1f, initialTurnPercentage, false);
            // The right blade is inverted only for the Plow type. Percentage 0 then puts the left
            // blade at turnLimits.y and the right at turnLimits.x.
            rightBlade.Configure(1f, initialTurnPercentage, type == SnowPlowType.Plow);
        }

        //INPUTS
        public void SetLiftInput(float lift)
        {
            // In a failure or floating mode the lift is driven down (-1). Otherwise the new input
            // is used if control is enabled, and the previous input is kept if not.
            LiftInput = CanLift() ? (CanMove() ? lift : LiftInput) : -1;
        }

        private bool CanLift()
        {
            return !IsHydraulicFailure && !IsInFloatingMode;
        }

        private bool CanMove()
        {
            return BladeControlEnabled;
        }

        public void SetTurnInput(float left, float right)
        {
            if (!CanMove())
            {
                // Keeps both previous inputs while control is disabled.
                leftBlade.TurnInput = leftBlade.TurnInput;
                rightBlade.TurnInput = rightBlade.TurnInput;
            }
            else
            {
                if (type == SnowPlowType.Plow)
                {
                    leftBlade.TurnInput = left;
                    rightBlade.TurnInput = right;
                }
                else
                {
                    // Non-Plow types turn both blades in opposite directions from the left stick
                    // alone.
                    leftBlade.TurnInput = -left;
                    rightBlade.TurnInput = left;
                }
            }
        }

        //UPDATES
        private void Update()
        {
            // Lift must move first so AffectedHeight reads the new position, and snowDiff must be
            // ready before the blades use it.
            UpdateLift();
            AffectedHeight();
            leftBlade.UpdateBlade(snowDiff, vehicle.speed);
            rightBlade.UpdateBlade(snowDiff, vehicle.speed);
            saltSpreader.UpdateSaltPreader();
        }

        private void UpdateLift()
        {
            // Zero or negative input uses the descend speed, which makes LiftSpeed negative while
            // lowering.
            var speed = LiftInput > 0 ? maxLiftSpeed : maxDescendSpeed;
            LiftSpeed = LiftInput * speed;
            var delta = LiftSpeed * Time.deltaTime;
            Lift += delta;
            ClampLift();
            // x is reset to 0 and z is fixed at forwardPos on every frame.
            transform.localPosition = Vector3.up * Lift + Vector3.forward * forwardPos;
            // Measured from liftLimits.x, the opposite direction to the Awake interpolation.
            // Limits (-0.2, 0.5) and lift 0.22 give 0.6. Lifts below the normal range clamp to 0.
            LiftPercentage = Mathf.InverseLerp(liftLimits.x, liftLimits.y, Lift);
            Range = liftLimits.y - liftLimits.x;
            LiftFromMinimum = LiftPercentage * Range;
        }

        private void ClampLift()
        {
            // Clamps to currentLimits, whose lower bound may be the failure or floating value.
            if (Lift > currentLimits.y)
            {
                Lift = currentLimits.y;
                LiftSpeed = 0;
            }
            else if (Lift < currentLimits.x)
            {
                Lift = currentLimits.x;
                LiftSpeed = 0f;
            }
        }

        private void AffectedHeight()
        {
            var height = transform.localPosition.y;
            // A height below ground counts as 0. Snow 0.3 at height 0.1 gives 0.2, and at -0.04 it
            // gives 0.3.
            snowDiff = snowHeight - (height < 0f ? 0f : height);
            snowDiff = Mathf.Max(0f, snowDiff);
        }
        //FORCE DRAG CALCULATION
        private void FixedUpdate()
        {
            CalculateDragForce();
        }

        private void CalculateDragForce()
        {
            var speed = vehicle.speed;
            CalculateDragCoefficient();
            var totalArea = leftBlade.AffectedArea + rightBlade.AffectedArea;
            // Density 300, speed 5, coefficient 1, area 0.3 and factor 0.5 give 0.5·300·25·0.3·0.5
            // = 562.5.
            var force = 0.5f * snowDensity * speed * speed * DragCoefficient * totalArea;
            force *= forceCorrectorFactor;
            Force = force;
            // Pushes backward in the vehicle's local frame.
            vehicle.cachedRigidbody.AddRelativeForce(Vector3.back * force);
        }

        private void CalculateDragCoefficient()
        {
            // Both turns at 0 give 180, so the coefficient is 1.0. Turns of 45 and 45 give 90, so
            // it is 0.5. InverseLerp clamps results outside 90..270.
            var sumRealAngle = 180f - leftBlade.Turn - rightBlade.Turn;
            var percentage = Mathf.InverseLerp(90f, 270f, sumRealAngle);
            DragCoefficient = Mathf.Lerp(0.5f, 1.5f, percentage);
        }

        //SETS
        public void SetHydraulicFailure(bool isFailure)
        {
            IsHydraulicFailure = isFailure;
            if (IsHydraulicFailure)
            {
                // The failure lowers the floor and drives the lift down to it.
                currentLimits.x = minLiftInFailure;
                LiftInput = -1;
            }
            else
            {
                // Clearing a failure restores the floating or normal floor and zeroes the input.
                // While floating, the next SetLiftInput forces -1 again.
                currentLimits.x = IsInFloatingMode ? floatingModeLiftHeight : liftLimits.x;
                LiftInput = 0;
            }
        }

        public void SetFloatingMode(bool isInFloatingMode)
        {
            if (!CanMove())
                return;
            IsInFloatingMode = isInFloatingMode;
            // The event is raised on every accepted call, even if the mode did not change.
            if (ObjectUtil.IsNotNull(OnChangeBladeMode))
            {
                OnChangeBladeMode();
            }
            // During a failure the failure floor stays in place, and the stored floating flag is
            // applied when the failure clears.
            if (!IsHydraulicFailure)
            {
                if (IsInFloatingMode)
                {
                    currentLimits.x = floatingModeLiftHeight;
                    LiftInput = -1;
                }
                else
                {
                    currentLimits.x = liftLimits.x;
                }
            }
        }

        public void SetSnowHeight(float snowHeight)
        {
            this.snowHeight = snowHeight;
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            // Awake left the component disabled, so this is what starts the per-frame updates.
            enabled = true;
        }

        public void EnableBladeControl(bool bladeControlEnabled)
        {
            BladeControlEnabled = bladeControlEnabled;
        }
    }
}
