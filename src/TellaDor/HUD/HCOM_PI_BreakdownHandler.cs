/*
 * Shows vehicle breakdown indicators from telemetry. InitializeComponent builds a new
 * BreakdownHandler and registers one entry per breakdown image the descriptor has, before the base
 * setup, while InitDict separately maps telemetry ids to sprites, several of which have no
 * breakdown entry. Each frame after Initialized is set, Update runs the base update and then
 * CheckBreakdowns, which compares telemetry with cached values and passes only changes to the
 * BreakdownHandler. Engine failure and overheating share the motor image, so both flags decide its
 * state, and engine-running and key state reach the BreakdownHandler through the overridden
 * setters.
 */
using VehicleDynamics.Breakdown;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_BreakdownHandler : GenericPanelHandlerPI
    {
        private HDES_Breakdown _descriptor;

        private BreakdownHandler _breakdownHandler;

        private bool _isDoorCloseFailed;
        private bool _isRetractingFailed;

        /// <summary>
        /// Last telemetry value seen per breakdown, all starting at 0; exactly 1 means active,
        /// while any other value is cached but counts as inactive.
        /// </summary>
        private float _isBrakeFailure = 0;
        private float _isSteeringBroken = 0;
        private float _isClutchBroken = 0;
        private float _isPuncture = 0;
        private float _isSuspensionFailure = 0;
        private float _isWheelMisalignment = 0;
        private float _tirePressureFailure = 0;
        private float _isLightFailure = 0;
        private float _isNoFuel = 0;
        private float _isOverheatingFailure = 0;
        private float _isEngineFailure = 0;
        private float _isNoBattery = 0;
        private float _isBatteryFailure = 0;
        protected override bool IsEngineRunning
        {
            // Also passes the value to the BreakdownHandler, so assigning it before
            // InitializeComponent has created that handler throws NullReferenceException.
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
        /// The BreakdownHandler is created before base.InitializeComponent so the overridden
        /// setters and SetInitialValues have a handler if the base setup reaches them; building a
        /// new one on every call also keeps InitializeBreakdowns from adding any Id twice.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Breakdown)descriptor;

            _breakdownHandler = new BreakdownHandler();
            InitializeBreakdowns();

            base.InitializeComponent(screen, descriptor);

            Initialized = true;
        }

        /// <summary>
        /// Registers a breakdown only for images present in the descriptor, each Id once, always
        /// passing false as the second setting; TirePressure and sprite-only indicators such as
        /// OilFailure get no entry.
        /// </summary>
        private void InitializeBreakdowns()
        {
            if (_descriptor.FuelFailure)
                _breakdownHandler.Breakdowns.Add(Id.NoFuel, new BreakdownHandler.BreakdownSettings(_descriptor.FuelFailure, false));

            if (_descriptor.OverHeatedMotor)
                _breakdownHandler.Breakdowns.Add(Id.Overheating, new BreakdownHandler.BreakdownSettings(_descriptor.OverHeatedMotor, false));

            if (_descriptor.MotorFailure)
                _breakdownHandler.Breakdowns.Add(Id.EngineFailure, new BreakdownHandler.BreakdownSettings(_descriptor.MotorFailure, false));

            if (_descriptor.LightsFailure)
                _breakdownHandler.Breakdowns.Add(Id.LightsFailure, new BreakdownHandler.BreakdownSettings(_descriptor.LightsFailure, false));

            if (_descriptor.ServiceBrake)
                _breakdownHandler.Breakdowns.Add(Id.BrakeFailure, new BreakdownHandler.BreakdownSettings(_descriptor.ServiceBrake, false));

            if (_descriptor.SteeringSystemFailure)
                _breakdownHandler.Breakdowns.Add(Id.SteeringBroken, new BreakdownHandler.BreakdownSettings(_descriptor.SteeringSystemFailure, false));

            if (_descriptor.WheelMisalingnment)
                _breakdownHandler.Breakdowns.Add(Id.WheelMisalignment, new BreakdownHandler.BreakdownSettings(_descriptor.WheelMisalingnment, false));

            if (_descriptor.Puncture)
                _breakdownHandler.Breakdowns.Add(Id.Puncture, new BreakdownHandler.BreakdownSettings(_descriptor.Puncture, false));

            if (_descriptor.SuspensionFailure)
                _breakdownHandler.Breakdowns.Add(Id.SuspensionFailure, new BreakdownHandler.BreakdownSettings(_descriptor.SuspensionFailure, false));

            if (_descriptor.ClutchBroken)
                _breakdownHandler.Breakdowns.Add(Id.ClutchBroken, new BreakdownHandler.BreakdownSettings(_descriptor.ClutchBroken, false));

            if (_descriptor.noBattery)
                _breakdownHandler.Breakdowns.Add(Id.LowBatteryFailure, new BreakdownHandler.BreakdownSettings(_descriptor.noBattery, false));

            if (_descriptor.BatteryFailure)
                _breakdownHandler.Breakdowns.Add(Id.BatteryFailure, new BreakdownHandler.BreakdownSettings(_descriptor.BatteryFailure, false));
        }

        /// <summary>
        /// After the base reset every registered breakdown is switched off; the tire pressure image
        /// has no breakdown entry, so it is hidden separately here.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _breakdownHandler.ShutoffBreakdowns();
            if (_descriptor.TirePressure.IsNotNull())
                SetActive(_descriptor.TirePressure, false);
        }

        /// <summary>
        /// This map covers more indicators than the breakdown table, including oil, preheating,
        /// transmission oil temperature, broken wheel, rearview, cooling and tire pressure.
        /// </summary>
        protected override void InitDict()
        {
            if (_descriptor.ServiceBrake)
                AddSprite(TelemetryId.BrakeFailure, _descriptor.ServiceBrake);
            if (_descriptor.SteeringSystemFailure)
                AddSprite(TelemetryId.SteeringBroken, _descriptor.SteeringSystemFailure);
            if (_descriptor.FuelFailure)
                AddSprite(TelemetryId.NoFuel, _descriptor.FuelFailure);
            if (_descriptor.OverHeatedMotor.IsNotNull())
                AddSprite(TelemetryId.Overheating, _descriptor.OverHeatedMotor);
            if (_descriptor.MotorFailure.IsNotNull())
                AddSprite(TelemetryId.EngineFailure, _descriptor.MotorFailure);
            if (_descriptor.LightsFailure)
                AddSprite(TelemetryId.LightsFailure, _descriptor.LightsFailure);
            if (_descriptor.BatteryFailure)
                AddSprite(TelemetryId.BatteryFailure, _descriptor.BatteryFailure);
            if (_descriptor.noBattery)
                AddSprite(TelemetryId.LowBatteryFailure, _descriptor.noBattery);
            if (_descriptor.OilFailure)
                AddSprite(TelemetryId.OilFailure, _descriptor.OilFailure);
            if (_descriptor.MotorPreheating)
                AddSprite(TelemetryId.MotorPreheating, _descriptor.MotorPreheating);
            if (_descriptor.TransmissionOilTemperature)
                AddSprite(TelemetryId.TransmissionOilTemperature, _descriptor.TransmissionOilTemperature);
            if (_descriptor.BrokenWheel)
                AddSprite(TelemetryId.BrokenWheel, _descriptor.BrokenWheel);
            if (_descriptor.BrokenRearview)
                AddSprite(TelemetryId.BrokenRearview, _descriptor.BrokenRearview);
            if (_descriptor.LowCooling)
                AddSprite(TelemetryId.LowCooling, _descriptor.LowCooling);

            if (_descriptor.Puncture)
                AddSprite(TelemetryId.Puncture, _descriptor.Puncture);
            if (_descriptor.WheelMisalingnment)
                AddSprite(TelemetryId.WheelMisalignment, _descriptor.WheelMisalingnment);
            if (_descriptor.SuspensionFailure)
                AddSprite(TelemetryId.SuspensionFailure, _descriptor.SuspensionFailure);
            if (_descriptor.ClutchBroken)
                AddSprite(TelemetryId.ClutchBroken, _descriptor.ClutchBroken);
            if (_descriptor.TirePressure)
                AddSprite(TelemetryId.TirePressureFailure, _descriptor.TirePressure);
        }

        /// <summary>
        /// After the base applies the state, the motor image's visibility is replaced by the cached
        /// flags: shown when either engine failure or overheating is 1.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            if (_descriptor.MotorFailure)
            {
                SetActive(_descriptor.MotorFailure, (_isEngineFailure == 1 || _isOverheatingFailure == 1));
            }
        }

        /// <summary>
        /// Initialized holds off telemetry reads until InitializeComponent has finished.
        /// </summary>
        protected override void Update()
        {
            if (!Initialized)
                return;
            base.Update();
            CheckBreakdowns();
        }

        /// <summary>
        /// Each block runs only when the descriptor has the image, telemetry has the id and the
        /// value differs from the cache. Example: NoFuel goes from 0 to 1, the cache becomes 1 and
        /// the breakdown is set active; next frame 1 equals the cache and nothing is sent. A
        /// missing telemetry value leaves both cache and breakdown untouched.
        /// </summary>
        private void CheckBreakdowns()
        {
            float temporaryTelemetryValue;
            if (_descriptor.FuelFailure != null && _telemetryService.TryGetValue(TelemetryId.NoFuel, out temporaryTelemetryValue) &&
                temporaryTelemetryValue != _isNoFuel)
            {
                _isNoFuel = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.NoFuel, (_isNoFuel == 1));
            }

            if (_descriptor.noBattery != null && _telemetryService.TryGetValue(TelemetryId.LowBatteryFailure, out temporaryTelemetryValue) &&
                temporaryTelemetryValue != _isNoBattery)
            {
                _isNoBattery = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.LowBatteryFailure, (_isNoBattery == 1));
            }

            if (_descriptor.OverHeatedMotor != null && _telemetryService.TryGetValue(TelemetryId.Overheating, out temporaryTelemetryValue) &&
                temporaryTelemetryValue != _isOverheatingFailure)
            {
                _isOverheatingFailure = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.Overheating, (_isOverheatingFailure == 1));

                // Overheating also drives the combined engine state, so the motor breakdown reacts
                // to it without waiting for an engine failure change.
                if (_descriptor.MotorFailure != null)
                    _breakdownHandler.SetBreakdownState(Id.EngineFailure, (_isEngineFailure == 1 || _isOverheatingFailure == 1));
            }

            if (_descriptor.MotorFailure != null && _telemetryService.TryGetValue(TelemetryId.EngineFailure, out temporaryTelemetryValue))
            {
                // Also fires while the two flags differ, so with overheating 1 and engine failure
                // 0 the combined state (true) is sent again every frame until they match.
                if (temporaryTelemetryValue != _isEngineFailure || _isOverheatingFailure != _isEngineFailure)
                {
                    _isEngineFailure = temporaryTelemetryValue;
                    _breakdownHandler.SetBreakdownState(Id.EngineFailure, (_isEngineFailure == 1 || _isOverheatingFailure == 1));
                }
            }

            if (_descriptor.LightsFailure != null &&
                _telemetryService.TryGetValue(TelemetryId.LightsFailure, out temporaryTelemetryValue) && temporaryTelemetryValue != _isLightFailure)
            {
                _isLightFailure = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.LightsFailure, (_isLightFailure == 1));
            }

            if (_descriptor.ServiceBrake != null &&
                _telemetryService.TryGetValue(TelemetryId.BrakeFailure, out temporaryTelemetryValue) && temporaryTelemetryValue != _isBrakeFailure)
            {
                _isBrakeFailure = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.BrakeFailure, (_isBrakeFailure == 1));
            }

            if (_descriptor.SteeringSystemFailure != null &&
                _telemetryService.TryGetValue(TelemetryId.SteeringBroken, out temporaryTelemetryValue) && temporaryTelemetryValue != _isSteeringBroken)
            {
                _isSteeringBroken = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.SteeringBroken, (_isSteeringBroken == 1));
            }

            if (_descriptor.ClutchBroken != null &&
                _telemetryService.TryGetValue(TelemetryId.ClutchBroken, out temporaryTelemetryValue) && temporaryTelemetryValue != _isClutchBroken)
            {
                _isClutchBroken = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.ClutchBroken, (_isClutchBroken == 1));
            }

            if (_descriptor.Puncture != null &&
                _telemetryService.TryGetValue(TelemetryId.Puncture, out temporaryTelemetryValue) && temporaryTelemetryValue != _isPuncture)
            {
                _isPuncture = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.Puncture, (_isPuncture == 1));
            }

            if (_descriptor.SuspensionFailure != null &&
                _telemetryService.TryGetValue(TelemetryId.SuspensionFailure, out temporaryTelemetryValue) &&
                temporaryTelemetryValue != _isSuspensionFailure)
            {
                _isSuspensionFailure = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.SuspensionFailure, (_isSuspensionFailure == 1));
            }

            if (_descriptor.WheelMisalingnment != null &&
                _telemetryService.TryGetValue(TelemetryId.WheelMisalignment, out temporaryTelemetryValue) &&
                temporaryTelemetryValue != _isWheelMisalignment)
            {
                _isWheelMisalignment = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.WheelMisalignment, (_isWheelMisalignment == 1));
            }

            if (_descriptor.BatteryFailure != null &&
                _telemetryService.TryGetValue(TelemetryId.BatteryFailure, out temporaryTelemetryValue) && temporaryTelemetryValue != _isBatteryFailure)
            {
                _isBatteryFailure = temporaryTelemetryValue;
                _breakdownHandler.SetBreakdownState(Id.BatteryFailure, (_isBatteryFailure == 1));
            }
        }
    }
}
