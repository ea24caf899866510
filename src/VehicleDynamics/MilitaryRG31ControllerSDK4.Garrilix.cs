/*
 * Derives the ignition status of a component-based vehicle by polling inputs every update.
 * OnUpdate runs the base update, copies handbrake and neutral state from the brakes and gearbox,
 * and asks GetKeyStatus for a key position built from the key, both batteries and the ignition
 * request. When that position changes and the controller is not blocked, Status follows it, is
 * written to the data bus and OnStatusChanged is raised; one particular transition also lights all
 * panel lamps for five seconds. InjectDependencies must run before the first update, because it
 * resolves every dependency and publishes Off.
 */
using System;
using System.Collections;
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics.ComponentBasedModel;
using Vehicle = VehicleDynamics.Vehicle;

namespace VehicleDynamics
{
   public class MilitaryRG31IgnitionControllerComponent : BaseVehicleComponent, IIgnitionController
   {
      private IVehicleBrakes _brakes;
      private Vehicle _vehicle;
      private IGearbox _gearbox;
      private bool _auxIgnitionSignal;
      private VehiclePhysics.VehicleBase _vehiclebase;

      [Header("Ignition Inputs")]
      [SerializeField] private bool _handBrakeEngaged;
      [SerializeField] private bool _neutralEngaged;
      [SerializeField] private bool _keyActive;
      [SerializeField] private bool _battery1Enabled;
      [SerializeField] private bool _battery2Enabled;
      [SerializeField] private bool _ignition;

      [Header("Vehicle Panel Lights")]
      [SerializeField]
      private bool _absLight;
      [SerializeField]
      private bool _solenLight;
      [SerializeField]
      private bool _batteryChargeLight;
      [SerializeField]
      private bool _lowOilPressureLight;
      [SerializeField]
      private bool _transmissionModLight;
      [SerializeField]
      private bool _engineRedLight;
      [SerializeField]
      private bool _engineYellowLight;
      
      
      
      public event Action<IgnitionState> OnStatusChanged;
      public IgnitionState Status { get; private set; }
      public IgnitionState KeyStatus { get; private set; }
      public bool IsBlocked { get; }
      public bool HandBrakeEngaged
      {
         get { return _handBrakeEngaged; }
      }
      public bool NeutralEngaged
      {
         get { return _neutralEngaged; }
      }

      /// <summary>
      /// Key, batteries and ignition request are set from outside and only read by GetKeyStatus on
      /// the next update.
      /// </summary>
      public bool KeyActive
      {
         get { return _keyActive; }
         set { _keyActive = value; }
      }

      public bool Battery1Enabled
      {
         get { return _battery1Enabled; }
         set { _battery1Enabled = value; }
      }

      public bool Battery2Enabled
      {
         get { return _battery2Enabled; }
         set { _battery2Enabled = value; }
      }

      public bool Ignition
      {
         get { return _ignition; }
         set { _ignition = value; }
      }

      public bool SolenLight
      {
         get { return _solenLight; }
      }

      public bool BatteryChargeLight
      {
         get { return _batteryChargeLight; }
      }

      public bool LowOilPressureLight
      {
         get { return _lowOilPressureLight; }
      }

      public bool TransmissionModLight
      {
         get { return _transmissionModLight; }
      }

      public bool EngineRedLight
      {
         get { return _engineRedLight; }
      }

      public bool EngineYellowLight
      {
         get { return _engineYellowLight; }
      }

      public override void InjectDependencies(IContainer container)
      {
         base.InjectDependencies(container);

         _brakes = container.GetVehicleComponent<IVehicleBrakes>();
         _vehicle = container.GetVehicleComponent<Vehicle>();
         _gearbox = container.GetVehicleComponent<IGearbox>();
         _vehiclebase = _vehicle.VehicleBase;
         // Falls back to the vehicle's interior component when the container has no brakes
         // registered.
         if (_brakes == null)
         {
            _brakes = _vehicle.GetInteriorComponent<IVehicleBrakes>();
         }
         Status = IgnitionState.Off;
         SetBus(Status);
      }

      public override void OnStartSpawn()
      {
         Status = IgnitionState.Off;
         SetBus(Status);
         // Raises the event even when Status was already Off, so listeners always see the reset.
         OnStatusChanged?.Invoke(Status);
      }

      public override void OnUpdate()
      {
         base.OnUpdate();
         
         UpdateHWConditions();
         var newKeyStatus = GetKeyStatus();
         if (KeyStatus == newKeyStatus)
            return;
         KeyStatus = newKeyStatus;
         // While blocked, KeyStatus still advances but Status is frozen; because KeyStatus already
         // holds the new value, Status only catches up when the key position changes again after
         // unblocking.
         if (_isblocked)
         {
            return;
         }
         var oldStatus = Status;
         Status = KeyStatus;
         if (oldStatus != Status)
         {
            SetBus(Status);
            OnStatusChanged?.Invoke(Status);
            // Starts the lamp test only for a change from Off to the enum's zero value.
            if (oldStatus == IgnitionState.Off && Status == 0)
               ActivateLedSignals();
         }
      }

      private void UpdateHWConditions()
      {
         _handBrakeEngaged = _brakes.HandBrakeEngaged;
         _neutralEngaged = _gearbox.GetAutomaticMode() == GearboxAutomaticGear.N;
      }

      private bool _isblocked;

      public void SetBlocked(bool isBlocked)
      {
         _isblocked = isBlocked;
      }

      public void SetKeyStatus(IgnitionState newStatus)
      {
      }


      private void ActivateLedSignals()
      {
         StartCoroutine(ActivateLeds());
      }
      /// <summary>
      /// Turns on all seven panel lamps, waits five seconds of scaled game time, then turns them
      /// all off.
      /// </summary>
      private IEnumerator ActivateLeds()
      {
         _absLight = true;
         _solenLight = true;
         _batteryChargeLight = true;
         _lowOilPressureLight = true;
         _transmissionModLight = true;
         _engineRedLight = true;
         _engineYellowLight = true;
         yield return new WaitForSeconds(5);
         _absLight = false;
         _solenLight = false;
         _batteryChargeLight = false;
         _lowOilPressureLight = false;
         _transmissionModLight = false;
         _engineRedLight = false;
         _engineYellowLight = false;
      }

      private void SetBus(IgnitionState newStatus)
      {
         _vehiclebase.data.Set(Channel.Vehicle, VehicleData.IgnitionState, (int) newStatus);
      }

      /// <summary>
      /// Off unless the key is active and both batteries are on; Drive when ignition is not
      /// requested; Ignite only with the handbrake engaged and the gearbox in neutral, otherwise
      /// Drive. For example, key and batteries on with ignition requested but the handbrake off
      /// gives Drive.
      /// </summary>
      private IgnitionState GetKeyStatus()
      {
         if (!KeyActive || !Battery1Enabled || !Battery2Enabled)
         {
            return  IgnitionState.Off;
         }
         if (!_ignition)
            return IgnitionState.Drive;
         if (IgnitionAuxConditions())
            return IgnitionState.Ignite;
         return IgnitionState.Drive;
      }

      private bool IgnitionAuxConditions()
      {
         return HandBrakeEngaged && NeutralEngaged;
      }
      
      
   }
}
