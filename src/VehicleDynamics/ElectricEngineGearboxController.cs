/*
 * Automatic selector for a diesel-electric vehicle. It keeps the requested mode and writes it to
 * the bus's automatic gear input, substituting N while isBlocked forbids D or R. Ignition is
 * blocked in every stored mode except N. SetVehiclePhysics must supply a
 * VPDieselElectricController, since the cast throws otherwise, and it resets the mode to N.
 * SetVehicle fetches the ignition controller that SetAutomaticMode uses. Sequential and manual
 * shifts do nothing here.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    [System.Serializable]
    public class ElectricEngineGearboxController : IGearbox, IVehiclePhysicsReliant, IInternalObjectReliant, IVehicleReliant
    {
        [SerializeField] private Gearbox.AutomaticGear[] automaticModes; 

        private VPDieselElectricController VPvehicle;
        private IIgnitionControllerWithBlocker ignitionController;

        public bool isBlocked;

        private int gear;
        private int automaticMode;
        private float reductionRatio;
        private bool _isTemporalMode;
        private bool _automaticGearUpRequiresThrottle;

        #region IGearbox
        /// <summary>
        /// Evaluating it may also write the stored mode to the bus when the vehicle is under
        /// gearChangeMaxSpeedKph.
        /// </summary>
        public bool IsBlocked => !IsGearChangeAllowed(automaticMode);

        public int ForwardGearCount { get; private set; }
        public int ReverseGearCount { get; private set; }

        public void SetHandBrakeParking(int mode)
        {
        }

        /// <summary>
        /// This does not return early when blocked. Blocking while in D writes N to the bus but
        /// keeps D stored, and SetBlocked(false) then writes D back.
        /// </summary>
        public void SetBlocked(bool b)
        {
            isBlocked = b;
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
            automaticMode = mode;

            // A refused mode still stays in automaticMode, so unblocking can restore it.
            if (IsGearChangeAllowed(mode))
            {
                SetData(Channel.Input, InputData.AutomaticGear, mode);
            }
            else
            {
                SetData(Channel.Input, InputData.AutomaticGear, (int)Gearbox.AutomaticGear.N);
            }
            // Uses the stored mode, so ignition stays blocked even while the bus is forced to N.
            ignitionController.SetBlocked(this, automaticMode != (int)Gearbox.AutomaticGear.N);
        }

        public void ShiftAutomaticMode(int shift)
        {
            int numAutomaticModes = automaticModes.Length;
            // Starts from the bus value, which is N while a blocked D or R is being held back.
            var current = (Gearbox.AutomaticGear)GetData(Channel.Input, InputData.AutomaticGear);

            for (int i = 0; i < numAutomaticModes; i++)
            {
                if (automaticModes[i] == current)
                {
                    int next = i + shift;
                    next = Mathf.Clamp(next, 0, numAutomaticModes - 1);

                    SetAutomaticMode((int)automaticModes[next]);
                    break;
                }
            }
        }

        public void ShiftSecuencialGear(int shift)
        {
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
            return gear;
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
            // Below the limit, a stored mode that differs from the bus is written unless blocked;
            // the speed only gates this write, not the result.
            if (System.Math.Abs(VPvehicle.speed) < VPvehicle.gearChangeMaxSpeedKph / Utils.MeterPerSecond2KilometerPerHour)
            {
                if(automaticMode != GetData(Channel.Input, InputData.AutomaticGear))
                {
                    if(!isBlocked) SetData(Channel.Input, InputData.AutomaticGear, automaticMode);
                }
            }

            // Only D and R are refused while blocked; other modes are always allowed.
            if(newMode == (int)GearboxAutomaticGear.D || newMode == (int)GearboxAutomaticGear.R)
            {
                if (isBlocked) return false;
            }

            return true;
        }

        #region IVehiclePhysicsReliant
        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            VPvehicle = (VPDieselElectricController)vehiclebase;

            automaticMode = (int)Gearbox.AutomaticGear.N;
            reductionRatio = VPvehicle.motorReductionRatio;

            // The electric drive is reported as one forward and one reverse gear.
            ForwardGearCount = 1;
            ReverseGearCount = 1;
        }
        #endregion

        #region IInternalObjectReliant

        public void GetInternalObject()
        {
        }

        #endregion

        #region IVehicleReliant

        public void SetVehicle(Vehicle vehicle)
        {
            ignitionController = vehicle.GetInteriorComponent<IIgnitionControllerWithBlocker>();
            ignitionController.SetBlocked(this, automaticMode != (int)Gearbox.AutomaticGear.N);
        }
        #endregion

    }
}
