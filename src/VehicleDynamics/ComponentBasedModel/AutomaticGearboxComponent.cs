/*
 * Presents an automatic gearbox over the integer data channels of VehicleBase. Gear and automatic
 * mode are read from channel 1, and mode requests are written to channel 0, id 6, the same slot
 * that receives 1 during InitWithDependencies. Manual, sequential and handbrake operations do
 * nothing or return false. A block flag set through SetBlocked makes SetAutomaticMode ignore
 * requests.
 */
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics.Components;
using static VehiclePhysics.Gearbox;

namespace VehicleDynamics.ComponentBasedModel
{
    public class AutomaticGearboxComponent : BaseVehicleComponent, IGearbox
    {
        [SerializeField] VehiclePhysics.Gearbox.AutomaticGear[] automaticModes = {
            VehiclePhysics.Gearbox.AutomaticGear.P,
            VehiclePhysics.Gearbox.AutomaticGear.R,
            VehiclePhysics.Gearbox.AutomaticGear.N,
            VehiclePhysics.Gearbox.AutomaticGear.D,
            VehiclePhysics.Gearbox.AutomaticGear.M
        };

        VehicleBase _vehicleBase;
        bool _isBlocked;

        public override void InjectDependencies(IContainer container)
        {
            _vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
        }

        public override void InitWithDependencies()
        {
            // Needs _vehicleBase from InjectDependencies; it writes directly and does not check
            // IsBlocked.
            SetData(0, 6, 1);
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
            return GetData(1, 12);
        }

        public GearboxType Type()
        {
            return GearboxType.Automatic;
        }

        public GearboxAutomaticGear GetAutomaticMode()
        {
            // The raw integer is cast to the VehiclePhysics AutomaticGear enum and then mapped to
            // the GearboxAutomaticGear enum used by IGearbox.
            return GearboxEnumUtils.ToAutomaticGear((AutomaticGear)GetData(1, 13));
        }

        public void SetAutomaticMode(int mode)
        {
            // A blocked gearbox drops the request, and nothing keeps it for later.
            if (IsBlocked) return;

            SetData(0, 6, mode);
        }

        /// <summary>
        /// Both data helpers expect _vehicleBase to be set, so they fail if called before
        /// InjectDependencies has run.
        /// </summary>
        private int GetData(int channel, int id)
        {
            return _vehicleBase.data.Get(channel, id);
        }

        private void SetData(int channel, int id, int value)
        {
            _vehicleBase.data.Set(channel, id, value);
        }

        public bool IsBlocked => _isBlocked;
        /// <summary>
        /// These getter-only properties have no initializer, so both counts stay 0.
        /// </summary>
        public int ForwardGearCount { get; }
        public int ReverseGearCount { get; }
        public bool SetManualGear(int gear)
        {
            return false;
        }

        public void ShiftManualGear(int shift)
        {

        }

        public bool IsShifting()
        {
            return false;
        }

        #region Automatic specific methods
        public void ShiftAutomaticMode(int shift)
        {

        }

        #endregion

        #region Sequential specific methods
        public void ShiftSecuencialGear(int shift)
        {

        }

        #endregion

        #region Handbrake capable methods
        public void SetHandBrakeParking(int mode)
        {

        }
        #endregion

        public void SetBlocked(bool isBlocked)
        {
            _isBlocked = isBlocked;
        }

        public bool IsTemporalMode { get;  }
        public bool AutomaticGearUpRequiresThrottle { get; set; }

        public void SetAutoManualButton()
        {
        }
    }
}
