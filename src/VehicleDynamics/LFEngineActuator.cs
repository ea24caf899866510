/*
 * Each update locks lifter movement and sets the clutch to 0 while the dead-man flag or the
 * emergency stop is set, otherwise to 1, and enables the power train only while there is no
 * emergency stop. InjectDependencies must run before OnUpdate.
 */
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    [RequireComponent(typeof(IDeadMan))]
    [RequireComponent(typeof(IEmergencyStop))]
    public class LFEngineActuator : BaseVehicleComponent, IEngineActuator
    {
        private IDeadMan _deadMan;
        private IEmergencyStop _emergencyStop;
        private ILifter _lifter;
        private IClutch _clutch;
        private IEngineExtended _powerTrain;

        public override void InjectDependencies(IContainer container)
        {
            base.InjectDependencies(container);
            _deadMan = container.GetVehicleComponent<IDeadMan>();
            _emergencyStop = container.GetVehicleComponent<IEmergencyStop>();
            _lifter = container.GetVehicleComponent<ILifter>();
            _clutch = container.GetVehicleComponent<IClutch>();
            _powerTrain = container.GetVehicleComponent<IEngineExtended>();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            _lifter.LockAnyMovement(IsDeadOrStopped());
            _clutch.NormalizedClutch = IsDeadOrStopped() ? 0 : 1;
            
            // The dead-man flag alone leaves the power train running.
            _powerTrain.PowerTrainEnabled = !_emergencyStop.Stopped;
        }

        private bool IsDeadOrStopped()
        {
            return _deadMan.IsDead || _emergencyStop.Stopped;
        }
    }
}
