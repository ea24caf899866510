/*
 * Tracks ignition for a vehicle without engine logic, driving a small state machine from the key
 * position. SetKeyStatus stores the key and, unless blocked, advances the machine and writes the
 * key to the data bus shifted down by one. OnStatusChanged fires when the machine's current state
 * changes. SetVehicle must run before any key change, because SetBus needs the vehicle base.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics
{
   public class IgnitionWithoutEngine : IIgnitionController, IVehicleReliant
   {
      private readonly IgnitionStateMachine ignitionStateMachine;
      private IgnitionState keyStatus;
      private VehicleBase vehicleBase;
      private float rpmThreshold;
      private IEngine engine;
      private bool isBlocked;

      public event Action<IgnitionState> OnStatusChanged;

      public IgnitionWithoutEngine()
      {
         ignitionStateMachine = new IgnitionStateMachine();
      }

      public IgnitionState Status => ignitionStateMachine.CurrentValue;
      public IgnitionState KeyStatus => keyStatus;

      public void SetKeyStatus(IgnitionState newStatus)
      {
         var oldStatus = Status;
         if (newStatus != keyStatus)
         {
            keyStatus = newStatus;
            // While blocked, the new key is remembered but neither the machine nor the bus moves;
            // unblocking does not replay it, so the status catches up only on the next differing
            // key.
            if (isBlocked)
               return;

            ignitionStateMachine.NextState(keyStatus);
            SetBus(keyStatus);
         }

         if (oldStatus != Status)
            OnStatusChanged?.Invoke(Status);
      }

      private void SetBus(IgnitionState newStatus)
      {
         var newStatusValue = Status2DataBus(newStatus);

         vehicleBase.data.Set(Channel.Vehicle, VehicleData.IgnitionState, newStatusValue);
      }

      /// <summary>
      /// Subtracts one from the enum's numeric value, so a state whose value is 1 is written as 0;
      /// the other controllers here write the raw value.
      /// </summary>
      public int Status2DataBus(IgnitionState state)
      {
         return (int) state - 1;
      }

      public void SetVehicle(Vehicle vehicle)
      {
         vehicleBase = vehicle.VehicleBase;

         isBlocked = false;
         keyStatus = IgnitionState.Off;
         // Writes the bus value for Off; the state machine itself is not reset here.
         SetBus(KeyStatus);
      }

      public bool IsBlocked => isBlocked;
      public void SetBlocked(bool isBlocked)
      {
         // Only stores the flag: it neither re-evaluates the status nor raises an event.
         this.isBlocked = isBlocked;
      }
      
      /// <summary>
      /// Three states, each identified by the IgnitionState it wraps; every state has a transition
      /// to both others, keyed by the requested IgnitionState.
      /// </summary>
      public class IgnitionStateMachine :WrapperStateMachine<IgnitionState, IgnitionState>
      {
         protected override void CreateStatesAndTransitions()
         {
            WrapperState<IgnitionState, IgnitionState> off =
               new WrapperState<IgnitionState, IgnitionState>(IgnitionState.Off);
            WrapperState<IgnitionState, IgnitionState> on =
               new WrapperState<IgnitionState, IgnitionState>(IgnitionState.Drive);

            WrapperState<IgnitionState, IgnitionState> ignite =
               new WrapperState<IgnitionState, IgnitionState>(IgnitionState.Ignite);
            
            off.AddTransition(IgnitionState.Drive, on);
            off.AddTransition(IgnitionState.Ignite, ignite);
            
            on.AddTransition(IgnitionState.Ignite, ignite);
            on.AddTransition(IgnitionState.Off, off);
            
            ignite.AddTransition(IgnitionState.Off, off);
            ignite.AddTransition(IgnitionState.Drive, on);

            AddState(off);
            AddState(on);
            AddState(ignite);
         }

         protected override void SetInitialCurrentState()
         {
            // The first added state, off, is the starting state, so Status begins as Off.
            SetCurrentState(states[0]);
         }
      }
   }
}
