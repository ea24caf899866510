/*
 * Forwards the dump axis to the dumper every frame and, when a gearbox exists, manages a low-speed
 * change out of automatic N. Pressing forward or reverse in N below the speed limit first sets
 * mode 3 and leaves the gearbox blocked. On later frames it unblocks the gearbox and writes the
 * brake channel until the gear matches the held direction or neutral is held.
 */
using UnityEngine;
using static VehiclePhysics.Gearbox;
namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class DumperInput : VehicleComponentInput<IDumper>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int dumpId = 254;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int ReverseId = 56;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int NeutralId = 57;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int ForwardId = 62;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int brakeId;

        IGearbox _gearbox;
        bool isChangingAutomaticMode;
        VehiclePhysics.VehicleBase vehicleBase;

        public void SetBrakeToMaximun()
        {
            SetValue(2, Utils.Float2ODBII(1f, 10000));
        }
        public override void Init(IVehicle v, TellaDor.Services.IInputService inputService)
        {
            _gearbox = v.GetInteriorComponent<IGearbox>();
            // Both are set before base.Init; v must be a Vehicle, or the cast throws
            // InvalidCastException.
            vehicleBase = ((Vehicle)v).VehicleBase;
            base.Init(v, inputService);
        }

        void SetBrakeOnAutomaticGearMode()
        {
            var isReverse = IsButton(ReverseId);
            var isNeutral = IsButton(NeutralId);
            var isForward = IsButton(ForwardId);
            var gear = _gearbox.GetAutomaticMode();
            // Because && binds tighter than ||, this reads as (a direction is held and the gear is
            // N) or a change is already under way.
            if ((isReverse || isForward) && gear == GearboxAutomaticGear.N || isChangingAutomaticMode)
            {
                // The change advances only while speed is at most 4.16 m/s in either direction.
                // Above that, the flag stays set and nothing is written.
                if (Mathf.Abs(vehicle.VehicleRigidbody.SpeedInMeterPerSecond()) <= 4.16f)
                {
                    if (!isChangingAutomaticMode)
                    {
                        SetAutomaticMode(3);
                        isChangingAutomaticMode = true;
                        return;
                    }

                    _gearbox.SetBlocked(false);
                    SetValue(2, BrakeValueWithAdditionalTorque());

                    if (isForward && gear == GearboxAutomaticGear.D || isReverse && gear == GearboxAutomaticGear.R || isNeutral)
                    {
                        isChangingAutomaticMode = false;
                    }
                }
            }
        }

        protected override void SetValue(int idValue, int value)
        {
            vehicleBase.data.Set(0, idValue, value);
        }

        void SetAutomaticMode(int mode)
        {
            _gearbox.SetBlocked(false);
            _gearbox.SetAutomaticMode(mode);
            _gearbox.SetBlocked(true);
        }
        int BrakeValueWithAdditionalTorque()
        {
            // The brake axis is shifted by 1 and clamped to 0..1, so an axis of -1 gives 0, -0.5
            // gives 0.5, and 0 or more gives 1.
            var additionalValue = Mathf.Clamp(inputService.GetAxis(brakeId) + 1, 0, 1);
            return Utils.Float2ODBII(1f, additionalValue * 10000);
        }
        public override void Update()
        {
            float inputValue = inputService.GetAxis(dumpId);
            component.SetDumpInput(inputValue);

            if (_gearbox != null)
            {
                SetBrakeOnAutomaticGearMode();
            }
        }
    }
}
