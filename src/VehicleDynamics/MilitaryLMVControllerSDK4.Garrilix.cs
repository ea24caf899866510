/*
 * Derives the ignition status of a component-based vehicle by polling its inputs every update.
 * OnUpdate first copies the handbrake and neutral state from the brakes and gearbox.
 * CheckKeyStatus then follows the key input and starts or clears two four-second panel light
 * phases, and GetIgnitionStatus turns all inputs into a key position. When that position changes
 * and the controller is not blocked, Status follows it, is written to the vehicle data bus and
 * OnStatusChanged is raised. InjectDependencies must run before the first update, because it
 * resolves the brakes, gearbox and vehicle base and publishes Off.
 */
using System.Collections;
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics.ComponentBasedModel;
using Vehicle = VehicleDynamics.Vehicle;

namespace VehicleDynamics
{
   public class MilitaryLMVIgnitionControllerComponent : BaseVehicleComponent, IIgnitionController
   {
      private IVehicleBrakes _brakes;
      private Vehicle _vehicle;
      private IGearbox _gearbox;
      private bool _auxIgnitionSignal;
      private VehiclePhysics.VehicleBase _vehiclebase;
      private bool _isblocked;

      [Header("Ignition Inputs")]
      [SerializeField] private bool _isHandBrakeEngaged;
      [SerializeField] private bool _neutralEngaged;
      [SerializeField] private bool _tgcEnabled;
      [SerializeField] private bool _keyActive;
      [SerializeField] private bool _ignition;
      
      [Header("Vehicle Panel Lights")] 
      [SerializeField] private bool _heatersBlinking;
      [SerializeField] private bool _blinkCodeEnabled;
      private IgnitionState _status;
      [SerializeField] private bool _indicatorsEnabled;
      
      public event System.Action<IgnitionState> OnStatusChanged;
      public IgnitionState Status
      {
         get => _status;
         private set
         {
            _status = value;
            // IndicatorsEnabled is recomputed on every assignment: true for the enum's zero value
            // or for Ignite, false otherwise.
            IndicatorsEnabled = (value == 0 || value == IgnitionState.Ignite);
         }
      }
      public IgnitionState KeyStatus { get; private set; } 
      [SerializeField] private bool _keyEnabled;
      public bool IsBlocked { get; }
      /// <summary>
      /// Setting the TGC also sets KeyEnabled to the same value, which CheckKeyStatus reads.
      /// </summary>
      public bool TgcEnabled
      {
         get { return _tgcEnabled; }
         set
         {
            _tgcEnabled = value;
            KeyEnabled = value;
         }
      }

      public bool KeyEnabled
      {
         get { return _keyEnabled; }
         private set { _keyEnabled = value; }
      }

      /// <summary>
      /// Raw key input set from outside; it only takes effect through CheckKeyStatus while
      /// KeyEnabled is true.
      /// </summary>
      public bool KeyInputState { get; set; }

      public bool KeyActive
      {
         get { return _keyActive; }
         private set { _keyActive = value; }
      }

      public bool Ignition
      {
         get { return _ignition; }
         set { _ignition = value; }
      }

      public bool BlinkCodeEnabled
      {
         get { return _blinkCodeEnabled; }
      }

      public bool HeatersBlinking
      {
         get { return _heatersBlinking; }
      }

      public bool IsHandBrakeEngaged
      {
         get { return _isHandBrakeEngaged; }
      }

      public bool NeutralEngaged
      {
         get { return _neutralEngaged; }
      }

      public bool IndicatorsEnabled
      {
         get { return _indicatorsEnabled; }
         set { _indicatorsEnabled = value; }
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
         // Unlike OnUpdate, this raises the event and writes the bus even if Status was already
         // Off.
         OnStatusChanged?.Invoke(Status);
      }

      public override void OnUpdate()
      {
         UpdateHWConditions();
         
         CheckKeyStatus();
         var newKeyStatus = GetIgnitionStatus();
         if (KeyStatus == newKeyStatus)
            return;
         KeyStatus = newKeyStatus;
         // While blocked, KeyStatus still advances but Status is frozen; because KeyStatus already
         // holds the new value, unblocking has no effect until the key position changes again.
         if (_isblocked)
         {
            return;
         }
         var oldStatus = Status;
         Status = KeyStatus;
         // The bus is written only on a real change here, unlike the unconditional writes in
         // InjectDependencies and OnStartSpawn.
         if (oldStatus != Status)
         {
            SetBus(Status);
            OnStatusChanged?.Invoke(Status);
         }
      }

      private void UpdateHWConditions()
      {
         _isHandBrakeEngaged = _brakes.HandBrakeEngaged;
         _neutralEngaged = _gearbox.GetAutomaticMode() == GearboxAutomaticGear.N;
      }

      /// <summary>
      /// With the key disabled, an active key is forced inactive and both light phases are cleared.
      /// With the key enabled, each change of KeyInputState updates KeyActive, starting both phases
      /// on activation and clearing them on deactivation.
      /// </summary>
      private void CheckKeyStatus()
      {
         if (!KeyEnabled)
         {
            if (KeyActive)
            {
               KeyActive = KeyEnabled;
               DeactivateHeaters();
               DeactivateBlinkCode();
            }
            return;
         }
         
         if (KeyActive != KeyInputState)
         {
            KeyActive = KeyInputState;
            if (KeyActive)
            {
               ActivateHeaters();
               ActivateBlinkCode();
            }
            else
            {
               DeactivateHeaters();
               DeactivateBlinkCode();
            }
         }
      }

      public void SetBlocked(bool isBlocked)
      {
         _isblocked = isBlocked;
      }

      public void SetKeyStatus(IgnitionState newStatus)
      {
      }

      private void ActivateHeaters()
      {
         StartCoroutine(ActivateHeatersLights());
      }

      private void ActivateBlinkCode()
      {
         StartCoroutine(ActivateBlinkCodeLights());
      }

      private void SetBus(IgnitionState newStatus)
      {
         _vehiclebase.data.Set(Channel.Vehicle, VehicleData.IgnitionState, (int) newStatus);
      }

      /// <summary>
      /// Off without an active key and TGC; Drive with them but no ignition request; Ignite only
      /// when the auxiliary conditions also hold, otherwise Drive. For example, a key just turned
      /// with ignition, handbrake and neutral gives Drive for about four seconds, then Ignite once
      /// both light phases end.
      /// </summary>
      private IgnitionState GetIgnitionStatus()
      {
         if (!KeyActive || !TgcEnabled)
            return IgnitionState.Off;
         if (!_ignition)
            return IgnitionState.Drive;
         if (IgnitionAuxConditions() )
            return IgnitionState.Ignite;
         return IgnitionState.Drive;
      }

      private bool IgnitionAuxConditions()
      {
         // Both light phases must be over, so Ignite waits out the four-second blink that follows
         // key activation.
         return _isHandBrakeEngaged && _neutralEngaged && !_blinkCodeEnabled && !_heatersBlinking;
      }
      
      /// <summary>
      /// Sets the flag, waits four seconds of scaled game time, then clears it.
      /// </summary>
      private IEnumerator ActivateHeatersLights()
      {
         _heatersBlinking = true;
         yield return new WaitForSeconds(4);
         _heatersBlinking = false;

      }

      private IEnumerator ActivateBlinkCodeLights()
      {
         _blinkCodeEnabled = true;
         yield return new WaitForSeconds(4);
         _blinkCodeEnabled = false;

      }

      /// <summary>
      /// Clears the flag at once, so it no longer holds back Ignite.
      /// </summary>
      private void DeactivateHeaters()
      {
         _heatersBlinking = false;
         StopCoroutine(ActivateHeatersLights());
      }
      
      private void DeactivateBlinkCode()
      {
         _blinkCodeEnabled = false;
         StopCoroutine(ActivateBlinkCodeLights());
      }

      private void OnDisable()
      {
         DeactivateHeaters();
         DeactivateBlinkCode();
      }
   }
}
