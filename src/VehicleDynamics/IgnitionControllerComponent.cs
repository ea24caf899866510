/*
 * Exposes an IgnitionController as a vehicle component and forwards every property and setter to
 * it. The component lifecycle must run in order: Init creates the controller and subscribes to its
 * status event, InjectDependencies fetches the Vehicle, and InitWithDependencies hands the Vehicle
 * to the controller. RefreshDependencies reloads Status from the data bus, and status changes are
 * re-raised as this component's own OnStatusChanged.
 */
using System;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
   public class IgnitionControllerComponent : BaseVehicleComponent, IIgnitionController, IVehicleReliant, IInternalObjectReliant
   {
      [SerializeField] private IgnitionController ignitionController;
      private Vehicle vehicle;

      public override void Init()
      {
         // Replaces any serialized instance, so values set in the inspector do not survive Init.
         ignitionController = new IgnitionController();
         ignitionController.OnStatusChanged += RaiseStatusChanged;
      }

      public override void InjectDependencies(IContainer container)
      {
         vehicle = container.GetVehicleComponent<Vehicle>();
      }

      public override void InitWithDependencies()
      {
         ignitionController.SetVehicle(vehicle);
      }

      public override void RefreshDependencies()
      {
         GetInternalObject();
      }

      public event Action<IgnitionState> OnStatusChanged;
      public IgnitionState Status => ignitionController.Status;
      public IgnitionState KeyStatus => ignitionController.KeyStatus;
      public bool IsBlocked => ignitionController.IsBlocked;

      public void SetKeyStatus(IgnitionState newStatus)
      {
         ignitionController.SetKeyStatus(newStatus);
      }

      public void SetBlocked(bool isBlocked)
      {
         ignitionController.SetBlocked(isBlocked);
      }

      public void SetVehicle(Vehicle vehicle)
      {
         ignitionController.SetVehicle(vehicle);
      }

      public void GetInternalObject()
      {
         ignitionController.GetInternalObject();
      }

      private void RaiseStatusChanged(IgnitionState status)
      {
         OnStatusChanged?.Invoke(status);
      }

      public override void Shutdown()
      {
         // Guards against Shutdown running before Init has created the controller.
         if (ignitionController != null)
            ignitionController.OnStatusChanged -= RaiseStatusChanged;
      }
   }
}
