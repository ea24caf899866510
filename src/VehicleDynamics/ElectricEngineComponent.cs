/*
 * Exposes an electric motor through the engine interface. It reads integer values from the vehicle
 * base's data channels and converts them with Utils.ODBII2Float. InjectDependencies must run
 * before any reading: it takes the VehicleBase from the container's Vehicle and then looks up the
 * ElectricMotor that MaxRpm reads.
 */
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public partial class ElectricEngineComponent : BaseVehicleComponent, IEngine, IInternalObjectReliant
    {
        private VehiclePhysics.VehicleBase _vehicleBase;
        private VehiclePhysics.ElectricMotor electricMotor;

        public float Rpm()
        {
            return Utils.ODBII2Float(GetData(1, 1));
        }

        /// <summary>
        /// IdleRpm and MinRpm have no setter and are never assigned in this class, so both read 0.
        /// </summary>
        public float IdleRpm { get; }
        public float MinRpm { get; }
        public float MaxRpm { get { return electricMotor.settings.maxRpm; } }
        public float Torque()
        {
            return Utils.ODBII2Float(GetData(1, 7));
        }
        public float EngineLoad()
        {
            return Utils.ODBII2Float(GetData(1, 6));
        }
        /// <summary>
        /// Stored but not read in this class; stalling is reported by Utils.IsEngineStalled
        /// instead.
        /// </summary>
        public bool CanStall { get; set; }

        public float Power()
        {
            return Utils.ODBII2Float(GetData(1, 8));
        }

        public bool IsStalled()
        {
            return Utils.IsEngineStalled(_vehicleBase);
        }

        public bool IsWorking()
        {
            // Counts as running when the raw value at channel 1, id 3 is positive; the comparison
            // is made before any conversion.
            return GetData(1, 3) > 0;
        }

        protected int GetData(int idChannel, int idValue)
        {
            return _vehicleBase.data.Get(idChannel, idValue);
        }

        /// <summary>
        /// An electric motor burns no fuel: the rate is 0 and the fuel controls have nothing to act on.
        /// </summary>
        public float GetEngineFuelRate()
        {
            return 0f;
        }

        public void BlockFuelFlow(bool isBlocked)
        {
        }

        public void SetFuelRatio(float ratio)
        {
        }

        public void GetInternalObject()
        {
            electricMotor = (ElectricMotor)_vehicleBase.GetInternalObject(typeof(ElectricMotor));
        }

        public override void InjectDependencies(IContainer container)
        {
            _vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
            GetInternalObject();
        }
    }
}
