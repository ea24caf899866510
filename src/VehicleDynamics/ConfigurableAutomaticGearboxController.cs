/*
 * Automatic gearbox wrapper over the physics vehicle's data bus. Selector changes go through
 * SetAutomaticMode, which writes the automatic gear input only while the vehicle is slow enough.
 * IsGearChangeAllowed does more than test. Below the speed limit it applies extra brake torque and
 * moves the input through N toward the stored mode whenever they differ, and it sets isBlocked
 * from the speed test; reading IsBlocked runs it too. SetVehiclePhysics supplies the vehicle for
 * every bus access, and SetVehicle supplies the ignition and brake components.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    [System.Serializable]
    public class ConfigurableAutomaticGearboxController : IGearbox, IVehiclePhysicsReliant, IVehicleReliant
    {
        [System.Serializable]
        public class Settings
        {
            /// <summary>
            /// ShiftAutomaticMode steps through this order; if the bus mode is absent from it,
            /// shifting does nothing.
            /// </summary>
            public Gearbox.AutomaticGear[] automaticModes;
            public bool igniteOnlyInNeutral;
            public bool vehicleBrakesWhenDirectionGearSwitch;
            /// <summary>
            /// Limit in km/h, applied to the vehicle's absolute speed.
            /// </summary>
            public float maxSpeedInKmHourForDirectionGearSwitch;
        }

        public Settings settings;

        private VehicleBase VPvehicle;
        private Gearbox gearbox;
        private IIgnitionControllerWithBlocker ignitionController;
        private IExtendedBrakes brakes;

        /// <summary>
        /// Set by SetBlocked and overwritten by every IsGearChangeAllowed call.
        /// </summary>
        public bool isBlocked;

        private int gear;
        private int automaticMode;
        private float reductionRatio;
        private bool isChangingGear;
        private bool _isTemporalMode;
        private bool _automaticGearUpRequiresThrottle;

        #region IGearbox
        /// <summary>
        /// Not a plain read: it can change brake torque, the bus gear input and isBlocked.
        /// </summary>
        public bool IsBlocked => !IsGearChangeAllowed(automaticMode);

        public int ForwardGearCount { get; private set; }
        public int ReverseGearCount { get; private set; }

        public void SetHandBrakeParking(int mode)
        {
        }

        public void SetBlocked(bool b)
        {
            isBlocked = b;
            // Re-applies the current mode so the new state takes effect; when b is true,
            // SetAutomaticMode returns at once.
            SetAutomaticMode(automaticMode);
        }

        public bool IsTemporalMode => _isTemporalMode;

        public bool AutomaticGearUpRequiresThrottle
        {
            get { return _automaticGearUpRequiresThrottle; }
            set { _automaticGearUpRequiresThrottle = value; }
        }

        public void SetAutoManualButton()
        {
        }

        public bool SetManualGear(int gear) => false;

        public void ShiftManualGear(int shift)
        {
            return;
        }

        public void SetAutomaticMode(int mode)
        {
            if (isBlocked)
            {
                return;
            }

            automaticMode = mode;

            // Written only when the bus is not at N; from N, IsGearChangeAllowed itself writes the
            // stored mode.
            if (IsGearChangeAllowed(mode) && GetData(Channel.Input, InputData.AutomaticGear) != (int)Gearbox.AutomaticGear.N)
            {
                SetData(Channel.Input, InputData.AutomaticGear, mode);
            }

            // With igniteOnlyInNeutral, ignition is blocked for every mode except N.
            if (settings.igniteOnlyInNeutral) ignitionController.SetBlocked(this, automaticMode != (int)Gearbox.AutomaticGear.N);
        }

        public void ShiftAutomaticMode(int shift)
        {
            int numAutomaticModes = settings.automaticModes.Length;
            // Steps from the bus mode, not the stored one. With modes {R, N, D} and the bus at N,
            // shift +1 selects D, and shift +5 clamps to D.
            var current = (Gearbox.AutomaticGear)GetData(Channel.Input, InputData.AutomaticGear);

            for (int i = 0; i < numAutomaticModes; i++)
            {
                if (settings.automaticModes[i] == current)
                {
                    int next = i + shift;
                    next = Mathf.Clamp(next, 0, numAutomaticModes - 1);

                    SetAutomaticMode((int)settings.automaticModes[next]);
                    break;
                }
            }
        }

        public void ShiftSecuencialGear(int shift)
        {
            SetGearShift(shift);
        }

        public bool IsManual()
        {
            return false;
        }

        public bool IsAutomatic()
        {
            return true;
        }

        public int Gear()
        {
            return GetData(Channel.Vehicle, VehicleData.GearboxGear);
        }

        public bool IsShifting()
        {
            return Utils.IsGearboxShifting(VPvehicle);
        }

        public GearboxType Type()
        {
            return GearboxType.Automatic;
        }

        public GearboxAutomaticGear GetAutomaticMode()
        {
            return (GearboxAutomaticGear)automaticMode;
        }
        #endregion

        private int GetData(int channel, int id)
        {
            return VPvehicle.data.Get(channel, id);
        }

        private void SetData(int channel, int id, int value)
        {
            VPvehicle.data.Set(channel, id, value);
        }

        private bool IsGearChangeAllowed(int newMode)
        {
            var speed = System.Math.Abs(VPvehicle.speed);
            // The km/h limit is divided by the conversion constant before comparing with the
            // absolute speed.
            if (speed < settings.maxSpeedInKmHourForDirectionGearSwitch / Utils.MeterPerSecond2KilometerPerHour)
            {
                // A mismatch means a change is pending. Brake torque 0.5 is applied and the input
                // passes through N: with D on the bus and R stored, this call writes N and the
                // next writes R.
                if (automaticMode != GetData(Channel.Input, InputData.AutomaticGear))
                {
                    brakes.AdditionalBrakeTorque = 0.5f;
                    if(GetData(Channel.Input, InputData.AutomaticGear) == (int)Gearbox.AutomaticGear.N)
                    {
                        SetData(Channel.Input, InputData.AutomaticGear, automaticMode);
                    }
                    else
                    {
                        SetData(Channel.Input, InputData.AutomaticGear, (int)Gearbox.AutomaticGear.N);                        
                    }

                    isChangingGear = true;
                }
                else
                {
                    brakes.AdditionalBrakeTorque = 0;
                }

                isBlocked = false;
                return true;
            }

            // Too fast: nothing is written and braking is released. isBlocked makes
            // SetAutomaticMode return at once until SetBlocked(false), or a slow-speed read of
            // IsBlocked, clears it.
            brakes.AdditionalBrakeTorque = 0;
            isBlocked = true;
            return false;
        }

        private void SetGearShift(int shift)
        {
            // Allows one step either way per call.
            shift = Mathf.Clamp(shift, -1, 1);
            SetData(Channel.Input, InputData.GearShift, shift);
        }

        #region IVehiclePhysicsReliant
        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            VPvehicle = vehiclebase;

            gearbox = (Gearbox)VPvehicle.GetInternalObject(typeof(Gearbox));



            // Only the stored mode is reset to N; the bus input is left as is.
            automaticMode = (int)Gearbox.AutomaticGear.N;


            ForwardGearCount = gearbox.settings.forwardGearRatios.Length;
            ReverseGearCount = gearbox.settings.reverseGearRatios.Length;
        }
        #endregion

        #region IVehicleReliant
        public void SetVehicle(Vehicle vehicle)
        {
            ignitionController = vehicle.GetInteriorComponent<IIgnitionControllerWithBlocker>();
            brakes = vehicle.GetInteriorComponent<IExtendedBrakes>();
            // Applies the initial neutral-only ignition rule.
            if(settings.igniteOnlyInNeutral) ignitionController.SetBlocked(this, automaticMode != (int)Gearbox.AutomaticGear.N);
        }
        #endregion
    }
}
