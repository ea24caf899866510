/*
 * Keeps the vehicle's ignition state in step with a key position and a block flag, and mirrors
 * that state into the physics vehicle's data bus. InjectDependencies finds the Vehicle.
 * InitWithDependencies then takes its physics base and gearbox, resets key and status to Off,
 * writes Off to the bus and reads the bus back. The key may be turned to Ignite only while the
 * automatic selector is in P. While blocked, key changes are stored, but Status and the bus stay
 * frozen until SetBlocked(false) applies the stored key.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class AutomaticIgnitionComponent : BaseVehicleComponent, IIgnitionController, IInternalObjectReliant
    {
        private const int InputsChannel = 0;
        private const int IgnitionInput = 9;

        private VehiclePhysics.VehicleBase _vehicleBase;
        [CanBeNull] private Vehicle vehicle;
        private float rpmThreshold;
        private IGearbox _gearbox;
        public IgnitionState Status { get; private set; }
        public IgnitionState KeyStatus {get; private set; }
        public bool IsBlocked {get; private set; }

        public event Action<IgnitionState> OnStatusChanged;

        public override void Init()
        {
        }

        public override void InjectDependencies(IContainer container)
        {
            vehicle = container.GetVehicleComponent<Vehicle>();
        }

        public override void InitWithDependencies()
        {
            _vehicleBase = vehicle.VehicleBase;
            _gearbox = vehicle.GetInteriorComponent<IGearbox>();
            
            this.IsBlocked = false;
            this.KeyStatus = IgnitionState.Off;
            this.Status = this.KeyStatus;
            SetBus(KeyStatus);
            // Reading the bus right after writing it leaves Status equal to whatever the bus holds
            // for the ignition input, which RefreshDependencies also relies on.
            GetInternalObject();
        }


        public override void RefreshDependencies()
        {
            GetInternalObject();
        }

        public void SetKeyStatus(IgnitionState newKeyStatus)
        {
            if (KeyStatus != newKeyStatus)
            {
                if(newKeyStatus == IgnitionState.Ignite) {
                    // A start request outside P is dropped silently and KeyStatus keeps its old
                    // value, so the same Ignite request can be retried later without being caught
                    // by the equality check.
                    if (this._gearbox.GetAutomaticMode() != GearboxAutomaticGear.P) {
                         return;
                    }
                }

                this.KeyStatus = newKeyStatus;

                this.UpdateStatus();
            }
        }

        public void SetBlocked(bool isBlocked)
        {
            if (this.IsBlocked != isBlocked)
            {
                this.IsBlocked = isBlocked;

                this.UpdateStatus();
            }
        }

        private void UpdateStatus()
        {
            var oldStatus = this.Status;
            if (this.IsBlocked)
            {
                return;
            }

            this.Status = this.KeyStatus;

            this.SetBus(this.Status);
            // Subscribers hear only real transitions; unblocking with a key equal to the frozen
            // status still writes the bus but raises nothing.
            if (oldStatus != this.Status && this.OnStatusChanged != null)
            {
                this.OnStatusChanged(this.Status);
            }
        }

        private void SetBus(IgnitionState newStatus)
        {
            this._vehicleBase.data.Set(InputsChannel, IgnitionInput, (int) newStatus);
        }

        public void GetInternalObject()
        {
            var ign = this._vehicleBase.data.Get(InputsChannel, IgnitionInput);
            Status = (IgnitionState)ign;
        }

        public override void Shutdown()
        {
        }
    }

}
