/*
 * Tracks a key position and the resulting ignition status, using engine RPM to decide what a
 * blocked ignition allows. The RPM threshold is set to half the engine's minimum RPM when
 * dependencies are injected, so InjectDependencies must run before SetKeyStatus.
 */
using System;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class GenericIgnition : BaseVehicleComponent, IIgnitionController
    {
        private float _rpmThreshold;
        private IEngine _engine;
        private float rpmThreshold;

        public IgnitionState Status{ get; private set; }
        public IgnitionState KeyStatus { get; private set; }
        public event Action<IgnitionState> OnStatusChanged;

        public override void InjectDependencies(IContainer container)
        {
            _engine = container.GetVehicleComponent<IEngine>();
            rpmThreshold = _engine.MinRpm * 0.5f;
        }

        public void SetKeyStatus(IgnitionState newStatus)
        {
            if (newStatus == KeyStatus)
            {
                return;
            }

            KeyStatus = newStatus;

            // While blocked, an engine above the threshold forces Off, and otherwise an Ignite key
            // yields Drive; with a MinRpm of 800 the threshold is 400.
            if (!IsBlocked)
            {
                Status = KeyStatus;
            }
            else if (_engine.Rpm() > this.rpmThreshold)
            {
                Status = IgnitionState.Off;   
            }
            else if(KeyStatus == IgnitionState.Ignite)
            {
                Status = IgnitionState.Drive;
            }
            else
            {
                Status = KeyStatus;
            }

            // Listeners receive KeyStatus, which can differ from Status while blocked.
            OnStatusChanged?.Invoke(KeyStatus);
        }

        public override void OnStartSpawn()
        {
            this.Status = IgnitionState.Off;
            this.KeyStatus = IgnitionState.Off;
            this.OnStatusChanged?.Invoke(this.KeyStatus);
        }

        public bool IsBlocked { get; private set; }
        public void SetBlocked(bool isBlocked)
        {
            // Blocking affects only later key changes; Status is not recomputed here.
            this.IsBlocked = isBlocked;
        }
    }
}
