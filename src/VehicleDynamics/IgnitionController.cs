/*
 * Turns a key position and a single blocked flag into the ignition status written to the vehicle
 * data bus. SetBlocked and SetKeyStatus act only on a real change and both end in UpdateStatus,
 * which recomputes Status, writes it to the bus and raises OnStatusChanged when it differs from
 * before. SetVehicle must be called before either, because it resolves the engine that
 * UpdateStatus reads.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
   public class IgnitionController : IIgnitionController, IInternalObjectReliant, IVehicleReliant
   {
      private VehicleBase vehicleBase;
      private float rpmThreshold;
      private IEngine engine;

      public event Action<IgnitionState> OnStatusChanged;
      public IgnitionState Status { get; private set; }
      public IgnitionState KeyStatus { get; private set; }
      public bool IsBlocked { get; private set; }

      public void SetBlocked(bool isBlocked)
      {
         if (IsBlocked != isBlocked)
         {
            IsBlocked = isBlocked;
            // Fuel is cut or restored before the status is recomputed, so blocking reaches the
            // engine even if Status stays the same.
            engine.BlockFuelFlow(IsBlocked);
            UpdateStatus();
         }
      }


      public void SetKeyStatus(IgnitionState newKeyStatus)
      {
         if (KeyStatus != newKeyStatus)
         {
            KeyStatus = newKeyStatus;
            UpdateStatus();
         }
      }

      private void UpdateStatus()
      {
         var oldStatus = Status;
         // Unblocked, Status follows the key. Blocked, an engine above half of MinRpm reports Off;
         // otherwise Ignite is downgraded to Drive, and Off or Drive pass through.
         if (!IsBlocked)
            Status = KeyStatus;
         else if (engine.Rpm() > rpmThreshold) Status = IgnitionState.Off;
         else if (KeyStatus == IgnitionState.Ignite) Status = IgnitionState.Drive;
         else Status = KeyStatus;

         SetBus(Status);
         if (oldStatus != Status)
            OnStatusChanged?.Invoke(Status);
      }


      private void SetBus(IgnitionState newStatus)
      {
         vehicleBase.data.Set(Channel.Vehicle, VehicleData.IgnitionState, (int) newStatus);
      }

      public void SetVehicle(Vehicle v)
      {
         vehicleBase = v.VehicleBase;

         engine = v.GetInteriorComponent<IEngine>();

         IsBlocked = false;
         rpmThreshold = engine.MinRpm * 0.5f;
         KeyStatus = IgnitionState.Off;
         Status = KeyStatus;
         SetBus(KeyStatus);

         // Reads back the value just written, so Status ends as Off.
         GetInternalObject();
      }

      /// <summary>
      /// Reloads Status from the bus without raising OnStatusChanged, taking whatever value the bus
      /// currently holds.
      /// </summary>
      public void GetInternalObject()
      {
         int newStatus = vehicleBase.data.Get(Channel.Vehicle, VehicleData.IgnitionState);
         Status = (IgnitionState) newStatus;
      }
   }
}
