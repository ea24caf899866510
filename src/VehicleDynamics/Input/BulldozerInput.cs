/*
 * Drives a bulldozer from input: button callbacks shift gears and automatic modes, while
 * FixedUpdate reads the throttle, steering and brake axes and writes steering, brake and
 * parking-brake values straight into the physics vehicle's data table. Init caches the bulldozer,
 * gearbox and vehicle-input components, starts the gearbox in automatic mode 3, and subscribes
 * four handlers that Dispose removes using the same ids. Steering and braking share
 * isContraRotating. Turning while in N switches the gearbox to mode 4 and marks contra-rotation,
 * which also lifts the brake that otherwise holds the machine in N.
 */
using UnityEngine;
using Rewired;
using static VehiclePhysics.Gearbox;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class BulldozerInput : BaseInputModule
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int steeringInputId = 291;
        [ActionIdProperty(typeof(RewiredActions))]
        public int parkingBrakeInputId = 29;
        [ActionIdProperty(typeof(RewiredActions))]
        public int idleInputId = 278;
        [ActionIdProperty(typeof(RewiredActions))]
        public int deceleratorInputId = 296;
        [ActionIdProperty(typeof(RewiredActions))]
        public int gearUpId = 222;
        [ActionIdProperty(typeof(RewiredActions))]
        public int gearDownId = 223;
        [ActionIdProperty(typeof(RewiredActions))]
        public int gearModeUpId = 94;
        [ActionIdProperty(typeof(RewiredActions))]
        public int gearModeDownId = 95;
        [ActionIdProperty(typeof(RewiredActions))]
        public int serviceBrakeInputId;
        [ActionIdProperty(typeof(RewiredActions))]
        public int modeOrGearShiftModifierId = 329;
        IBulldozer bulldozer;
        IGearbox gearbox;
        IVehicleInput vehicleInput;
        /// <summary>
        /// This is re-read from the gearbox on every access, so it reflects mode changes made
        /// earlier in the same call.
        /// </summary>
        VehiclePhysics.Gearbox.AutomaticGear CurrentMode => GearboxEnumUtils.ToVPAutomaticGear(gearbox.GetAutomaticMode());

        bool isContraRotating;
        VehiclePhysics.VehicleBase vehicleBase;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            base.Init(v, inputService);
            bulldozer = v.GetInteriorComponent<IBulldozer>();
            gearbox = v.GetInteriorComponent<IGearbox>();
            vehicleInput = v.GetInteriorComponent<IVehicleInput>();
            // v must be a Vehicle; any other IVehicle throws InvalidCastException here.
            vehicleBase = ((Vehicle)v).VehicleBase;
            gearbox.SetAutomaticMode(3);

            inputService.SubscribeButtonPressed(OnGearUpPressed, gearUpId);
            inputService.SubscribeButtonPressed(OnGearDownPressed, gearDownId);
            inputService.SubscribeButtonPressed(OnGearModeUpPressed, gearModeUpId);
            inputService.SubscribeButtonPressed(OnGearModeDownPressed, gearModeDownId);
        }

        void OnGearUpPressed(InputEventData obj)
        {
            ShiftGear(1);
        }

        void OnGearDownPressed(InputEventData obj)
        {
            ShiftGear(-1);
        }

        void OnGearModeUpPressed(InputEventData obj)
        {
            ShiftMode(1);
        }

        void OnGearModeDownPressed(InputEventData obj)
        {
            ShiftMode(-1);
        }

        void ShiftMode(int shift)
        {
            gearbox.ShiftAutomaticMode(shift);
        }

        void ShiftGear(int shift)
        {
            // Manual gear shifts are ignored while the automatic mode reads N.
            if (CurrentMode == AutomaticGear.N)
            {
                return;
            }

            gearbox.ShiftManualGear(shift);
        }

        public override void FixedUpdate()
        {
            // Steering runs before brakes, so SetBrakes sees the contra-rotation state that was
            // updated in this step.
            SetThrottle();
            SetSteering();
            SetBrakes();
        }

        void SetThrottle()
        {
            float idleValue = inputService.GetAxis(idleInputId);
            float decceleratorValue = inputService.GetAxis(deceleratorInputId);

            bulldozer.SetIdleControlInput(idleValue);
            bulldozer.SetDeceleratorInput(decceleratorValue);
        }

        void SetSteering()
        {
            var steeringValue = inputService.GetAxis(steeringInputId);

            // Contra-rotation ends when the stick returns to roughly zero, and the mode goes back
            // to 3. It starts only from N with a deflection of at least 0.01, so a deflection of
            // 0.005 stays in N.
            if (isContraRotating && Mathf.Approximately(steeringValue, 0))
            {
                isContraRotating = false;
                gearbox.SetAutomaticMode(3);
            }
            else if (CurrentMode == AutomaticGear.N && Mathf.Abs(steeringValue) >= 0.01f)
            {
                isContraRotating = true;
                gearbox.SetAutomaticMode(4);
            }

            bulldozer.IsContraRotating = isContraRotating;
            // Steering goes to channel 0 through SetValue.
            SetValue(0, Utils.Float2ODBII(steeringValue, 10000));
        }

        void SetBrakes()
        {
            var brakes = inputService.GetAxis(serviceBrakeInputId);
            var hiddenBrake = 0f;

            // In N without contra-rotation, both the service and hidden brakes are forced to 1,
            // overriding the pedal. During contra-rotation, the pedal value is used as read.
            if (CurrentMode == AutomaticGear.N)
            {
                if (!isContraRotating)
                {
                    brakes = 1f;
                    hiddenBrake = 1f;
                }
            }

            vehicleInput.SetHiddenBrake(hiddenBrake);
            var normalizedBrake = Utils.Float2ODBII(brakes, 10000);
            SetValue(2, normalizedBrake);

            // The parking-brake axis is written to channel 3 on every step.
            SetAxisValue(parkingBrakeInputId, 3);
        }

        protected override void SetValue(int idValue, int value)
        {
            // Writes into group 0 of the physics vehicle's data table. The channels used here are
            // 0 for steering, 2 for brake and 3 for parking brake.
            vehicleBase.data.Set(0, idValue, value);
        }

        void SetAxisValue(int axisId, int idValue)
        {
            int axisValue = Utils.Float2ODBII(inputService.GetAxis(axisId), 10000);
            SetValue(idValue, axisValue);
        }

        public override void Dispose()
        {
            inputService.UnsubscribeButtonPressed(OnGearUpPressed, gearUpId);
            inputService.UnsubscribeButtonPressed(OnGearDownPressed, gearDownId);
            inputService.UnsubscribeButtonPressed(OnGearModeUpPressed, gearModeUpId);
            inputService.UnsubscribeButtonPressed(OnGearModeDownPressed, gearModeDownId);
        }
    }
}
