/*
 * Drives a breakdown panel from polled telemetry rather than bus callbacks. Update reads values
 * each frame, compares them with the last values cached in float fields and forwards changes to an
 * AdditionalBreakdownHandler. A telemetry value counts as active only when it equals exactly 1f.
 * Six failures go through the handler's breakdown table via SetBreakdownState. Clutch, puncture,
 * suspension and wheel misalignment go through SetAdditionalBreakdownState, and door close or
 * retract failures go to SetLockedDoor. The handler's coroutines are stopped when the engine stops
 * and when the panel closes.
 */
using Breakdown = VehicleDynamics.Breakdown;
using TellaDor.Services.Telemetry;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_AdditionalBreakdownHandler : GenericPanelHandlerPI
    {
        /// <summary>
        /// Cast in InitializeComponent and also passed to the AdditionalBreakdownHandler
        /// constructor, so the panel and the handler work from the same descriptor.
        /// </summary>
        private HDES_AdditionalBreakdown _descriptor;
        private AdditionalBreakdownHandler _breakdownHandler;

        /// <summary>
        /// Last door-close and retract failure states. They let Update act only on the change from
        /// not failed to failed.
        /// </summary>
        private bool _isDoorCloseFailed;
        private bool _isRetractingFailed;
        
        /// <summary>
        /// Last telemetry value seen for each failure, starting at 0f. A change is detected by
        /// comparing each new reading with these fields. Only 1f counts as active, so any other
        /// reading, such as 0.5f, is treated as off but still cached.
        /// </summary>
        private float _isBrakeFailure;
        private float _isSteeringBroken;
        private float _isClutchBroken;
        private float _isPuncture;
        private float _isSuspensionFailure;
        private float _isWheelMisalignment;
		private float _tirePressureFailure;
        private float _isLightFailure;
        private float _isNoFuel;
        private float _isOverheatingFailure;
        private float _isEngineFailure;
        
        /// <summary>
        /// Each write reaches both the base panel and the breakdown handler.
        /// </summary>
        protected override bool IsEngineRunning
        {
            set
            {
                base.IsEngineRunning = value;
                _breakdownHandler.IsEngineRunning = value;
            }
        }

        protected override int KeyState
        {
            set
            {
                base.KeyState = value;
                _breakdownHandler.KeyState = value;
            }
        }

        /// <summary>
        /// The descriptor and handler are set, and the breakdowns registered, before
        /// base.InitializeComponent, because overrides the base may invoke read them. The handler
        /// is built with coroutineService. Initialized is set last, and Update does nothing until
        /// it is set.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_AdditionalBreakdown) descriptor;
            _breakdownHandler = new AdditionalBreakdownHandler(_descriptor, coroutineService);
            InitializeBreakdowns();
            
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }
        
        /// <summary>
        /// Only six ids are registered here. The other failures polled in CheckBreakdowns go
        /// through SetAdditionalBreakdownState instead of this table.
        /// </summary>
        private void InitializeBreakdowns()
        {
            if (_descriptor.FuelFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.NoFuel, 
                    new BreakdownHandler.BreakdownSettings(_descriptor.FuelFailure, false));
            }
            
            if (_descriptor.OverHeatedMotor)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.Overheating, 
                    new BreakdownHandler.BreakdownSettings(_descriptor.OverHeatedMotor, false));
            }
            
            if (_descriptor.MotorFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.EngineFailure,
                    new BreakdownHandler.BreakdownSettings(_descriptor.MotorFailure, false));
            }
            
            if (_descriptor.LightsFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.LightsFailure, 
                    new BreakdownHandler.BreakdownSettings(_descriptor.LightsFailure, false));
            }
            
            if (_descriptor.ServiceBrake)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.BrakeFailure,
                    new BreakdownHandler.BreakdownSettings(_descriptor.ServiceBrake, false));
            }

            if (_descriptor.SteeringSystemFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.SteeringBroken, 
                    new BreakdownHandler.BreakdownSettings(_descriptor.SteeringSystemFailure, false));
            }
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _breakdownHandler.ShutoffBreakdowns();
            
            // TirePressure has no breakdown entry, so it is hidden here directly.
            if (ObjectUtil.IsNotNull(_descriptor.TirePressure))
            {
                SetActive(_descriptor.TirePressure, false);
            }
        }

        /// <summary>
        /// Registers a sprite per TelemetryId for each indicator present. Eight of them are not
        /// polled in CheckBreakdowns: oil, motor preheating, transmission oil temperature, battery,
        /// broken wheel, broken rearview, low cooling and tire pressure.
        /// </summary>
        protected override void InitDict()
        {
            if (_descriptor.ServiceBrake)
            {
                AddSprite(TelemetryId.BrakeFailure, _descriptor.ServiceBrake);
            }

            if (_descriptor.SteeringSystemFailure)
            {
                AddSprite(TelemetryId.SteeringBroken, _descriptor.SteeringSystemFailure);
            }
            
            if (_descriptor.FuelFailure)
            {
                AddSprite(TelemetryId.NoFuel, _descriptor.FuelFailure);
            }

            if (ObjectUtil.IsNotNull(_descriptor.OverHeatedMotor))
            {
                AddSprite(TelemetryId.Overheating, _descriptor.OverHeatedMotor);
            }
            
            if (ObjectUtil.IsNotNull(_descriptor.MotorFailure))
            {
                AddSprite(TelemetryId.EngineFailure, _descriptor.MotorFailure);
            }
            
            if (_descriptor.LightsFailure)
            {
                AddSprite(TelemetryId.LightsFailure, _descriptor.LightsFailure);
            }
            
            if (_descriptor.OilFailure)
            {
                AddSprite(TelemetryId.OilFailure, _descriptor.OilFailure);
            }
            
            if (_descriptor.MotorPreheating)
            {
                AddSprite(TelemetryId.MotorPreheating, _descriptor.MotorPreheating);
            }
            
            if (_descriptor.TransmissionOilTemperature)
            {
                AddSprite(TelemetryId.TransmissionOilTemperature, _descriptor.TransmissionOilTemperature);
            }
            
            if (_descriptor.BatteryFailure)
            {
                AddSprite(TelemetryId.BatteryFailure, _descriptor.BatteryFailure);
            }
            
            if (_descriptor.BrokenWheel)
            {
                AddSprite(TelemetryId.BrokenWheel, _descriptor.BrokenWheel);
            }
            
            if (_descriptor.BrokenRearview)
            {
                AddSprite(TelemetryId.BrokenRearview, _descriptor.BrokenRearview);
            }
            
            if (_descriptor.LowCooling)
            {
                AddSprite(TelemetryId.LowCooling, _descriptor.LowCooling);
            }
            
            if (_descriptor.Puncture)
            {
                AddSprite(TelemetryId.Puncture, _descriptor.Puncture);
            }
            
            if (_descriptor.WheelMisalingnment)
            {
                AddSprite(TelemetryId.WheelMisalignment, _descriptor.WheelMisalingnment);
            }
            
            if (_descriptor.SuspensionFailure)
            {
                AddSprite(TelemetryId.SuspensionFailure, _descriptor.SuspensionFailure);
            }
            
            if (_descriptor.ClutchBroken)
            {
                AddSprite(TelemetryId.ClutchBroken, _descriptor.ClutchBroken);
            }

            if (_descriptor.TirePressure)
            {
                AddSprite(TelemetryId.TirePressureFailure, _descriptor.TirePressure);
            }
        }
        
        /// <summary>
        /// Shows the motor-failure indicator when either the cached engine value or the cached
        /// overheating value is exactly 1f. It then hides the locked-doors indicator, shows the
        /// additional info frame, and lets the handler set its initial additional-breakdown
        /// display.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            
            SetActive(_descriptor.MotorFailure, _isEngineFailure == 1f || _isOverheatingFailure == 1f);

            if (ObjectUtil.IsNotNull(_descriptor.LockedDoors))
            {
                SetActive(_descriptor.LockedDoors, false);
            }

            if (ObjectUtil.IsNotNull(_descriptor.AdditionalInfoFrame))
            {
                SetActive(_descriptor.AdditionalInfoFrame, true);
            }

            _breakdownHandler.SetInitialAdditionalBreakdownState();
        }
        
        /// <summary>
        /// Unlike in DisplayIndicators, the info frame here follows state. The locked-doors
        /// indicator is hidden either way.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            base.ForceDisplayIndicators(state);
            
            if (ObjectUtil.IsNotNull(_descriptor.LockedDoors))
            {
                SetActive(_descriptor.LockedDoors, false);
            }

            if (ObjectUtil.IsNotNull(_descriptor.AdditionalInfoFrame))
            {
                SetActive(_descriptor.AdditionalInfoFrame, state);
            }
        }
        
        /// <summary>
        /// Stopping the engine stops the handler's coroutines. The test reads the IsEngineRunning
        /// property after the base call, not the parameter.
        /// </summary>
        protected override void OnEngineRunning(bool isEngineRunning)
        {
            base.OnEngineRunning(isEngineRunning);

            if (!IsEngineRunning)
            {
                _breakdownHandler.StopCoroutines();
            }
        }

        /// <summary>
        /// Door failures are edge-triggered. The handler runs only when a reading turns from not 1f
        /// to 1f. A reading that turns back resets the flag, so the next failure triggers again. A
        /// missing telemetry value leaves the flag unchanged.
        /// </summary>
        protected override void Update()
        {
            if (!Initialized)
            {
                return;
            }
            
            base.Update();

            if (_telemetryService.TryGetValue(TelemetryId.DoorCloseFailed, out var closeFailed))
            {
                var failed = closeFailed == 1f;

                if (failed != _isDoorCloseFailed)
                {
                    _isDoorCloseFailed = failed;

                    if (_isDoorCloseFailed)
                    {
                        OnCloseFailed();
                    }
                }
            }

            if (_telemetryService.TryGetValue(TelemetryId.IsRetractingFailed, out var retractingFailed))
            {
                var failed = retractingFailed == 1f;

                if (failed != _isRetractingFailed)
                {
                    _isRetractingFailed = failed;

                    if (_isRetractingFailed)
                    {
                        OnRetractingFailed();
                    }
                }
            }

            // Breakdown polling runs after the door checks on every initialized frame.
            CheckBreakdowns();
        }

        /// <summary>
        /// Each check needs three things: the descriptor indicator, an available telemetry value,
        /// and a change from the cached value. The cache is updated before the handler call. With
        /// every cache at 0f, a first reading of 0f sends nothing, while a first 1f sends true.
        /// </summary>
        private void CheckBreakdowns()
        {
            float telemetryValue;
            
            if (_descriptor.FuelFailure != null && _telemetryService.TryGetValue(TelemetryId.NoFuel, out telemetryValue) &&
                telemetryValue != _isNoFuel)
            {
                _isNoFuel = telemetryValue;
                _breakdownHandler.SetBreakdownState(Breakdown.Id.NoFuel, _isNoFuel == 1f);
            }
            
            if (_descriptor.OverHeatedMotor != null && _telemetryService.TryGetValue(TelemetryId.Overheating, out telemetryValue) &&
                telemetryValue != _isOverheatingFailure)
            {
                _isOverheatingFailure = telemetryValue;
                _breakdownHandler.SetBreakdownState(Breakdown.Id.Overheating, _isOverheatingFailure == 1f);
                // A change in overheating also re-sends EngineFailure as the OR of both cached
                // values.
                _breakdownHandler.SetBreakdownState(Breakdown.Id.EngineFailure, 
                    _isEngineFailure == 1f || _isOverheatingFailure == 1f);
            }
            
            if (_descriptor.MotorFailure != null && _telemetryService.TryGetValue(TelemetryId.EngineFailure, out telemetryValue))
            {
                // This branch also runs whenever the cached overheating and engine values differ,
                // even without a new engine reading. Example: overheating 1f with engine 0f makes
                // it run on every poll, re-sending EngineFailure as true each frame.
                if (telemetryValue != _isEngineFailure ||
                    _isOverheatingFailure != _isEngineFailure) 
                {
                    _isEngineFailure = telemetryValue;
                    _breakdownHandler.SetBreakdownState(Breakdown.Id.EngineFailure, _isEngineFailure == 1f || _isOverheatingFailure
                        == 1f);
                }
            }
            
            if (_descriptor.LightsFailure != null && _telemetryService.TryGetValue(TelemetryId.LightsFailure, out telemetryValue) && 
                telemetryValue != _isLightFailure)
            {
                _isLightFailure = telemetryValue;
                _breakdownHandler.SetBreakdownState(Breakdown.Id.LightsFailure, _isLightFailure == 1f);
            }
            
            if (_descriptor.ServiceBrake != null && _telemetryService.TryGetValue(TelemetryId.BrakeFailure, out telemetryValue)
                && telemetryValue != _isBrakeFailure)
            {
                _isBrakeFailure = telemetryValue;
                _breakdownHandler.SetBreakdownState(Breakdown.Id.BrakeFailure, _isBrakeFailure == 1f);
            }
            
            if (_descriptor.SteeringSystemFailure != null && _telemetryService.TryGetValue(TelemetryId.SteeringBroken,
                out telemetryValue) && telemetryValue != _isSteeringBroken)
            {
                _isSteeringBroken = telemetryValue;
                _breakdownHandler.SetBreakdownState(Breakdown.Id.SteeringBroken, _isSteeringBroken == 1f);
            }
            
            // From here on, changes go to SetAdditionalBreakdownState, because these ids are not
            // in the breakdown table.
            if (_descriptor.ClutchBroken != null && _telemetryService.TryGetValue(TelemetryId.ClutchBroken, out telemetryValue)
                && telemetryValue != _isClutchBroken)
            {
                _isClutchBroken = telemetryValue;
                _breakdownHandler.SetAdditionalBreakdownState(Breakdown.Id.ClutchBroken, _isClutchBroken == 1f);
            }
            
            if (_descriptor.Puncture != null && _telemetryService.TryGetValue(TelemetryId.Puncture, out telemetryValue) && 
                telemetryValue != _isPuncture)
            {
                _isPuncture = telemetryValue;
                _breakdownHandler.SetAdditionalBreakdownState(Breakdown.Id.Puncture, _isPuncture == 1f);
            }
            
            if (_descriptor.SuspensionFailure != null && _telemetryService.TryGetValue(TelemetryId.SuspensionFailure, 
                out telemetryValue) && telemetryValue != _isSuspensionFailure)
            {
                _isSuspensionFailure = telemetryValue;
                _breakdownHandler.SetAdditionalBreakdownState(Breakdown.Id.SuspensionFailure, _isSuspensionFailure == 1f);
            }
            
            if (_descriptor.WheelMisalingnment != null && _telemetryService.TryGetValue(TelemetryId.WheelMisalignment, 
                out telemetryValue) && telemetryValue != _isWheelMisalignment)
            {
                _isWheelMisalignment = telemetryValue;
                _breakdownHandler.SetAdditionalBreakdownState(Breakdown.Id.WheelMisalignment, _isWheelMisalignment == 1f);
            }
        }
        
        /// <summary>
        /// The condition reduces to "engine running or KeyState 0". Engine running passes true to
        /// SetLockedDoor whatever the key state. Engine off with KeyState 0 passes true. Engine off
        /// with KeyState 1 passes false.
        /// </summary>
        private void OnRetractingFailed()
        {
            if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
            {
                _breakdownHandler.SetLockedDoor(true);
            }
            else
            {
                _breakdownHandler.SetLockedDoor(false);
            }
        }
        
        /// <summary>
        /// A door-close failure takes the same path as a retract failure.
        /// </summary>
        private void OnCloseFailed()
        {
            OnRetractingFailed();
        }

        /// <summary>
        /// Base closing runs first, then the handler's coroutines are stopped. This way they are
        /// stopped on every close, not only when the engine stops.
        /// </summary>
        protected override void Close()
        {
            base.Close();
            _breakdownHandler.StopCoroutines();
        }
    }
}
