/*
 * Marked obsolete in favour of ForkComponentInput. It reads the lift, tilt and both shift axes
 * into the fork component each frame, keeps a toggle for the lights-tines button, and can write a
 * clutch value straight into the physics vehicle's data table.
 */
using UnityEngine;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    [System.Obsolete("Usar ForkComponentInput")]
    public class ForkInput : VehicleComponentInput<IFork>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int liftId = 305;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int tiltId = 306;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int sideShiftId = 307;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int forwardShiftId = 308;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int lightsTinesId = 318;

        public bool enableReversedClutch;

        private bool prevLightTines;

        VehiclePhysics.VehicleBase vehicleBase;

        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            // Set before base.Init; v must be a Vehicle, or the cast throws InvalidCastException.
            vehicleBase = ((Vehicle)v).VehicleBase;
            base.Init(v, inputService);
        }

        public override void Update()
        {
            float liftInput = inputService.GetAxis(liftId);
            float tiltInput = inputService.GetAxis(tiltId);
            float sideShifter = inputService.GetAxis(sideShiftId);
            float forwardShifter = inputService.GetAxis(forwardShiftId);
            
            if (inputService.GetButtonDown(lightsTinesId))
            {
                // Flips once per press edge, so holding the button does not keep toggling it.
                prevLightTines = !prevLightTines;
            }

            component.SetLiftInput(liftInput);
            component.SetTiltInput(tiltInput);
            component.SetSideShifter(sideShifter);
            component.SetForwardShifter(forwardShifter);

            if (enableReversedClutch)
            {
                // Only while enabled, reads axis 26 and writes it to channel 1 of group 0.
                SetReversedClutch(26, 1);
            }            
        }

        void SetReversedClutch(int axisId, int idValue)
        {
            int axisValue = Utils.Float2ODBII(inputService.GetAxis(axisId), 10000);

            // Gated by axis 27: below 0.5 the channel gets 0 whatever axis 26 reads, and at 0.5 or
            // more it gets axis 26 converted through Float2ODBII with 10000.
            if (inputService.GetAxis(27) < 0.5f)
            {
                SetValue(idValue, 0);
                return;
            }

            SetValue(idValue, axisValue);
        }

        protected override void SetValue(int idValue, int value)
        {
            vehicleBase.data.Set(0, idValue, value);
        }
    }
}
