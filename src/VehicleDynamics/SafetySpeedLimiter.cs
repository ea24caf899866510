/*
 * Writes speed limits into a diesel-electric physics controller on each Update, from a
 * speed-control flag and the dumper's floating-dump state. SetVehiclePhysics must come first: it
 * stores the controller and captures its configured reverse limit, which Update later restores or
 * replaces with 0.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    /// <summary>
    /// This class controls the dumper speed. With speed control enabled the maximum
    /// forward speed is 5km/h, otherwise it is 10km/h
    /// </summary>
    public class SafetySpeedLimiter : ISafetySpeedLimiter, IVehiclePhysicsReliant
    {
        private float maxSpeedWhenSpeedControlEnabled = 5;
        private float maxSpeedWhenSpeedControlDisabled = 10;

        private float reverseSpeed;
        private bool isSpeedControlEnabled;
        private VPDieselElectricController VPvehicle;
        private IDumper dumper;

        public SafetySpeedLimiter(IDumper _dumper)
        {
            dumper = _dumper;
        }

        public void Update()
        {

            // The forward kph limit is written on every Update, even during a floating dump when
            // the forward limiter itself is switched off.
            if (isSpeedControlEnabled)
            {
                VPvehicle.forwardSpeedLimitKph = maxSpeedWhenSpeedControlEnabled;
            }
            else
            {
                VPvehicle.forwardSpeedLimitKph = maxSpeedWhenSpeedControlDisabled;
            }

            // During a floating dump the captured reverse limit is restored; otherwise the reverse
            // limit is set to 0.
            if (dumper.FloatingDump)
            {
                VPvehicle.forwardSpeedLimit = false;
                VPvehicle.reverseSpeedLimitKph = reverseSpeed;
            }
            else
            {
                VPvehicle.forwardSpeedLimit = true;
                VPvehicle.reverseSpeedLimitKph = 0.0f;
            }
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            this.VPvehicle = (VPDieselElectricController)vehiclebase;
            VPvehicle.forwardSpeedLimitKph = maxSpeedWhenSpeedControlEnabled;
            // Read before any Update sets the reverse limit to 0; calling this after an Update
            // would capture 0.
            reverseSpeed = VPvehicle.reverseSpeedLimitKph;
        }


        public float GetSpeedLimitWhenSpeedControlEnabled
        {
            get { return maxSpeedWhenSpeedControlEnabled; }
        }

        public float GetSpeedLimitWhenSpeedControlDisabled
        {
            get { return maxSpeedWhenSpeedControlDisabled; }
        }

        public bool IsSpeedControlEnabled
        {
            get
            {
                return this.isSpeedControlEnabled;
            }
            set
            {
                this.isSpeedControlEnabled = value;
            }
        }
    }
}
