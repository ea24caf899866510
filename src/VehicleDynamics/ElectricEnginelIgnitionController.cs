/*
 * Derives the published ignition status from a key position and a set of blocker objects, for a
 * vehicle whose engine fuel flow can be cut. SetVehicle must run first: it creates the blocker
 * list, resolves the engine and writes Off to the vehicle data bus. SetBlocked and SetKeyStatus
 * both pass the blocked flag to the engine's fuel flow, recompute Status and write it to the bus.
 * They raise OnStatusChanged only when Status actually changed, and SetKeyStatus also raises
 * OnKeyStatusChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
   public class ElectricEnginelIgnitionController : IIgnitionControllerWithBlocker
   {
      VehicleBase vehicleBase;
      float rpmThreshold;
      List<object> blockersList;
      IEngine engine;

      public event Action<IgnitionState> OnStatusChanged;
      public IgnitionState Status { get; private set; }
      public IgnitionState KeyStatus { get; private set; }
      public bool IsBlocked { get; private set; }

      /// <summary>
      /// Has no effect; blocking goes through the overload that takes a blocker object.
      /// </summary>
      public void SetBlocked(bool isBlocked) { }
      public event KeyStatusChange OnKeyStatusChange;

      /// <summary>
      /// A blocker is added at most once and removed only if present, so repeating a call with the
      /// same object changes nothing; IsBlocked stays true while any blocker remains.
      /// </summary>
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

         IsBlocked = blockersList.Count > 0;
         OnStatusChange();
      }

      public void SetKeyStatus(IgnitionState newStatus)
      {
         if (newStatus != KeyStatus)
         {
            KeyStatus = newStatus;
            engine.BlockFuelFlow(IsBlocked);

            var oldStatus = Status;
            // While blocked, an engine above half its minimum rpm forces Off: MinRpm 800 gives a
            // threshold of 400, so at 600 rpm Status becomes Off whatever the key says. Below the
            // threshold, Ignite is held at Drive.
            if (!IsBlocked)
               Status = KeyStatus;
            else if (engine.Rpm() > rpmThreshold) Status = IgnitionState.Off;
            else if (KeyStatus == IgnitionState.Ignite) Status = IgnitionState.Drive;
            else Status = KeyStatus;

            SetBus(Status);
            if (oldStatus != Status)
               OnStatusChanged?.Invoke(Status);
            OnKeyStatusChange?.Invoke(KeyStatus);
         }
      }

      private void OnStatusChange()
      {
         engine.BlockFuelFlow(IsBlocked);

         var oldStatus = Status;
         if (!IsBlocked)
            Status = KeyStatus;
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
         blockersList = new List<object>();

         IsBlocked = false;
         rpmThreshold = engine.MinRpm * 0.5f;
         KeyStatus = IgnitionState.Off;
         Status = KeyStatus;
         SetBus(KeyStatus);
      }
   }
}
