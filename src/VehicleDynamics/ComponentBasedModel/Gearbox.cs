/*
 * Exposes a serialized GearboxController through IGearbox, forwarding queries and shift commands
 * to it unchanged. InjectDependencies takes the vehicle base from the container's Vehicle, and
 * InitWithDependencies must follow it to hand that base to the controller; before that hand-off
 * the controller has not been given the vehicle. RefreshDependencies asks the controller for its
 * internal object again.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    using UnityEngine;    
    using Zenject;
    using System;
    using VehicleDynamics;
    using VehiclePhysics;

    public class Gearbox : BaseVehicleComponent, IGearbox
    {
        /// <summary>
        /// Must be assigned in the inspector; every member dereferences it without a null check.
        /// </summary>
        [SerializeField] private GearboxController gearboxController;
        private VehicleBase vehicle;
        
        public override void InjectDependencies(IContainer container)
        {
            vehicle = container.GetVehicleComponent<Vehicle>().VehicleBase;
        }
        
        public override void InitWithDependencies()
        {
            gearboxController.SetVehiclePhysics(vehicle);
        }

        public bool IsManual()
        {
            return gearboxController.IsManual();
        }

        public bool IsAutomatic()
        {
            return gearboxController.IsAutomatic();
        }

        public int Gear()
        {
            return gearboxController.Gear();
        }

        public bool IsShifting()
        {
            return gearboxController.IsShifting();
        }

        public GearboxType Type()
        {
            return gearboxController.Type();
        }

        public GearboxAutomaticGear GetAutomaticMode()
        {
            return gearboxController.GetAutomaticMode();
        }

        public bool IsBlocked => gearboxController.isBlocked;
        public int ForwardGearCount => gearboxController.ForwardGearCount;
        public int ReverseGearCount => gearboxController.ReverseGearCount;

        public bool SetManualGear(int gear)
        {
            return gearboxController.SetManualGear(gear);
        }

        public void ShiftManualGear(int shift)
        {
            gearboxController.ShiftManualGear(shift);
        }

        public void SetAutomaticMode(int mode)
        {
            gearboxController.SetAutomaticMode(mode);
        }

        public void ShiftAutomaticMode(int shift)
        {
            gearboxController.ShiftAutomaticMode(shift);
        }

        public void ShiftSecuencialGear(int shift)
        {
            gearboxController.ShiftSecuencialGear(shift);
        }

        public void SetHandBrakeParking(int mode)
        {
            gearboxController.SetAutomaticMode(mode);
        }
        
        public void SetBlocked(bool isBlocked)
        {
            gearboxController.SetBlocked(isBlocked);
        }

        /// <summary>
        /// Calls the controller's GetInternalObject and discards the returned value.
        /// </summary>
        public override void RefreshDependencies()
        {
            gearboxController.GetInternalObject();
        }

        public bool IsTemporalMode => gearboxController.IsTemporalMode;

        /// <summary>
        /// Both accessors read and write straight through to the controller, so this setting lives
        /// there and not in this component.
        /// </summary>
        public bool AutomaticGearUpRequiresThrottle
        {
            get => gearboxController.AutomaticGearUpRequiresThrottle;
            set => gearboxController.AutomaticGearUpRequiresThrottle = value;
        }

        /// <summary>
        /// Forwards with no arguments; whatever state the button toggles is held by the controller.
        /// </summary>
        public void SetAutoManualButton()
        {
            gearboxController.SetAutoManualButton();
        }
    }
}
