/*
 * Wraps a VehiclePhysics engine. It reads telemetry from the vehicle data channels and controls
 * the allowed fuel ratio, including a block that cuts fuel to zero and later restores the earlier
 * ratio. SetVehiclePhysics must be called first, because it stores the vehicle and finds the
 * internal engine object. Update then keeps the engine's canStall setting in line with CanStall.
 */
using UnityEngine;

namespace VehicleDynamics
{

    public class Engine : IEngine, IVehiclePhysicsReliant, IInternalObjectReliant
    {
        private VehiclePhysics.VehicleBase vehicle;
        private VehiclePhysics.Engine engine;
        private bool fuelRatioBlocked;
        /// <summary>
        /// Ratio to restore when the fuel block is lifted; SetFuelRatio updates it even while the
        /// block is on.
        /// </summary>
        private float requestedFuelRatio;

        public bool CanStall { get; set; }

        public void BlockFuelFlow(bool isBlocked)
        {
            // Captured only when entering the block, so repeated blocks keep the first ratio.
            // Example: allowed 0.8, block sets 0, and unblock restores 0.8.
            if (!fuelRatioBlocked)
                requestedFuelRatio = engine.allowedFuelRatio;
            fuelRatioBlocked = isBlocked;
            SetFuelRatio(requestedFuelRatio, isBlocked);
        }

        public float GetEngineFuelRate()
        {
            return Utils.ODBII2Float(vehicle.data.Get(1, 9));
        }

        public void SetFuelRatio(float ratio)
        {
            requestedFuelRatio = ratio;
            SetFuelRatio(ratio, fuelRatioBlocked);
        }

        private void SetFuelRatio(float ratio, bool isBlocked)
        {
            // Ratios outside 0 to 1 are clamped: 1.4 becomes 1 and -0.2 becomes 0.
            float newRatio = isBlocked ? 0 : Mathf.Clamp01(ratio);
            engine.allowedFuelRatio = newRatio;
        }

        public float Rpm()
        {
            return Utils.ODBII2Float(GetData(1, 1));
        }

        public float IdleRpm { get { return engine.settings.idleRpm; } }
        public float MinRpm 
        {
            get
            {
                VehiclePhysics.Engine.Settings s = engine.settings;
                // Example: idleRpm 800 and stallBias 0.5 give 400.
                return s.idleRpm * s.stallBias;
            }
        }
        public float MaxRpm { get { return engine.settings.maxRpm; } }

        public float Torque()
        {
            return Utils.ODBII2Float(GetData(1, 7));
        }

        public float EngineLoad()
        {
            return Utils.ODBII2Float(GetData(1, 6));
        }

        public float Power()
        {
            return Utils.ODBII2Float(GetData(1, 8));
        }

        public bool IsStalled()
        {
            return Utils.IsEngineStalled(vehicle);
        }

        public bool IsWorking()
        {
            return GetData(1, 3) > 0;
        }

        public void Update()
        {
            CheckStallCondition();
        }
        
        private void CheckStallCondition()
        {
            
            bool fuelRatioStall = engine.allowedFuelRatio > 0;
            bool isWorking = IsWorking();
            // canStall is true when CanStall is set, when the allowed fuel ratio is zero or less,
            // or when the engine is not running; otherwise it is false.
            engine.settings.canStall = CanStall || !fuelRatioStall || !isWorking;
        }

        protected int GetData(int idChannel, int idValue)
        {
            return vehicle.data.Get(idChannel, idValue);
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            vehicle = vehiclebase;
            GetInternalObject();
        }

        public void GetInternalObject()
        {
            engine = (VehiclePhysics.Engine)vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
        }
    }
}
