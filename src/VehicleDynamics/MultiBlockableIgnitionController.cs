/*
 * Derives ignition status from a key position and any number of blocker objects, cutting engine
 * fuel while blocked. Blockers are tracked in a list, but the blocked flag only changes while the
 * engine is not working. Each flag change and each key change triggers a status recompute that
 * writes the bus and raises OnStatusChanged when Status differs. SetVehicle must be called first,
 * because it resolves the engine and creates the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
   public class MultiBlockableIgnitionController : IIgnitionControllerWithBlocker, IVehicleReliant
   {
      private VehicleBase vehicleBase;
      private float rpmThreshold;
      private List<object> blockersList;
      private IEngine engine;

      public event Action<IgnitionState> OnStatusChanged;
      public IgnitionState Status { get; private set; }
      public IgnitionState KeyStatus { get; private set; }
      public bool IsBlocked { get; private set; }
      [Obsolete]
      public void SetBlocked(bool isBlocked) { }
      public event KeyStatusChange OnKeyStatusChange;

      public void SetBlocked(object blocker, bool isBlocked)
      {
         if (isBlocked)
         {
            if (!blockersList.Contains(blocker))
               blockersList.Add(blocker);
         }
         else if (blockersList.Contains(blocker))
         {
            blockersList.Remove(blocker);
         }


         // If the engine is working, the blocker list still changes but IsBlocked keeps its value;
         // applying it takes a later SetBlocked call while the engine is stopped, since a key
         // change does not re-check the list.
         if (IsBlocked != (blockersList.Count > 0) && !engine.IsWorking())
         {
            IsBlocked = blockersList.Count > 0;
            OnStatusChange();
         }
      }


      public void SetKeyStatus(IgnitionState newStatus)
      {
         if (newStatus != KeyStatus)
         {
            KeyStatus = newStatus;
            OnStatusChange();
            // Raised after the status recompute, so key listeners already see the updated Status.
            OnKeyStatusChange?.Invoke(KeyStatus);
         }
      }

      private void OnStatusChange()
      {
         engine.BlockFuelFlow(IsBlocked);

         var oldStatus = Status;
         // Blocking only holds Ignite at Drive; Off and Drive pass through unchanged.
         if (!IsBlocked)
            Status = KeyStatus;
         else if (KeyStatus == IgnitionState.Ignite) 
            Status = IgnitionState.Drive;
         else 
            Status = KeyStatus;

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
         blockersList = new List<object>();
         rpmThreshold = engine.MinRpm * 0.5f;
         KeyStatus = IgnitionState.Off;
         Status = KeyStatus;
         SetBus(KeyStatus);
      }
   }
}
