/*
 * Simulates an engine for a tracked vehicle without a physics engine. Holding ignition in the
 * Ignite state is filtered over time before the engine counts as running, and rpm follows the
 * larger track input. SetVehicle must run before Update or Rpm. The cast inside SetVehicle throws
 * if the vehicle base is not a VPTrackedVehicleController.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{

    public class FakeEngine : IVehicleReliant, IEngine
    {
        private IIgnitionController ignitionController;
        private VPTrackedVehicleController tvController;
        private bool isEngineWorking;
        private float fuelRatio;
        private FilteredSignalEdge ignitionSignalEdge;
        private float rpm;
        private float throttle;

        public float GetEngineFuelRate()
        {
            return 1;
        }

        public bool CanStall { get { return false; } set { return; } }

        public FakeEngine(float timeToIgnite)
        {
            // The parameterless constructor passes a timeToIgnite of 1.5; fuel starts available.
            ignitionSignalEdge = new FilteredSignalEdge(timeToIgnite, .1f);
            fuelRatio = 1;
        }

        public FakeEngine() : this(1.5f)
        {

        }

        public void Update()
        {
            ignitionSignalEdge.Update(ignitionController.Status == IgnitionState.Ignite);
            // The engine starts only on the filter's high pulse while fuel is above 0; ignition
            // Off stops it, and any other state keeps the current value.
            if (ignitionSignalEdge.HighPulse && fuelRatio > 0)
            {
                isEngineWorking = true;
            }
            else if (ignitionController.Status == IgnitionState.Off)
            {
                isEngineWorking = false;
            }
        }

        public void Reposition()
        {
            isEngineWorking = false;
        }

        public void BlockFuelFlow(bool isBlocked)
        {
        }

        public void SetFuelRatio(float ratio)
        {
            fuelRatio = ratio;

            // A zero ratio stops a running engine at once; a later nonzero ratio does not restart
            // it without ignition.
            if (Mathf.Approximately(ratio, 0))
            {
                isEngineWorking = false;
            }
        }

        public float Rpm()
        {
            // Moves rpm toward the target by a deltaTime fraction on each call, so the result
            // depends on how often Rpm is called per frame.
            rpm = Mathf.Lerp(rpm, isEngineWorking ? InterpolateRPM() : 0, Time.deltaTime);
            return rpm;
        }

        private float InterpolateRPM()
        {
			// Example: track inputs 0.4 and -0.6 give throttle 0.6 and a target of 1000 + 1500 ×
			// 0.6 = 1900.
			throttle = Mathf.Max(Mathf.Abs(tvController.leftTrackInput), Mathf.Abs(tvController.rightTrackInput));
			return (MaxRpm - MinRpm) * throttle + MinRpm;
        }

        public float IdleRpm { get { return 1000f; } }
        public float MinRpm { get { return 1000; } }
        public float MaxRpm { get { return 2500; } }

        public float Torque()
        {
            return 0;
        }        
        
        public float Power()
        {
            return 0;
        }

        public bool IsStalled()
        {
            return false;
        }

        public bool IsWorking()
        {
            return isEngineWorking;
        }

        public float EngineLoad()
        {
            return 0;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            tvController = (VPTrackedVehicleController)vehicle.VehicleBase;
            ignitionController = vehicle.GetInteriorComponent<IIgnitionController>();
        }
    }
}
