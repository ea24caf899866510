/*
 * Shows fuel and engine failure warnings on a telemetry-polled panel by passing engine state, key
 * state and failure changes to a BreakdownHandler. Breakdowns are registered only for the sprites
 * the descriptor provides. Update reads each failure as a float every frame and reports it only
 * when it differs from the cached value.
 */
using Breakdown = VehicleDynamics.Breakdown;
using TellaDor;
using TellaDor.Services.Telemetry;
using VehicleDynamics;

namespace TellaDor.HUD
{
    public class HCOM_PI_BP_BreakdownHandler : GenericPanelHandlerPI
    {
        protected HDES_BP_Breakdown _descriptor;

        private BreakdownHandler _breakdownHandler;
        /// <summary>
        /// These cache the last telemetry values and start at 0, so a first reading of 0 triggers
        /// nothing and the breakdown stays as ShutoffBreakdowns left it.
        /// </summary>
        private float _isEngineFailure;
        private float _isNoFuel;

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

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_BP_Breakdown)descriptor;
            _breakdownHandler = new BreakdownHandler();
            InitializeBreakdowns();
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        private void InitializeBreakdowns()
        {
            if (_descriptor.FuelFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.NoFuel, new BreakdownHandler.BreakdownSettings(_descriptor.FuelFailure, false));
            }
            
            if (_descriptor.MotorFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.EngineFailure, new BreakdownHandler.BreakdownSettings(_descriptor.MotorFailure, false));
            }
        }

        /// <summary>
        /// Breakdowns are shut off after the base initial values are applied, whatever the cached
        /// telemetry values are.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _breakdownHandler.ShutoffBreakdowns();
        }

        protected override void InitDict()
        {
            if (_descriptor.FuelFailure)
                AddSprite(TelemetryId.NoFuel, _descriptor.FuelFailure);
            if (_descriptor.MotorFailure)
                AddSprite(TelemetryId.EngineFailure, _descriptor.MotorFailure);
        }

        protected override void Update()
        {
            base.Update();
            // Only a value of exactly 1 counts as a failure, so a change from 0 to 2 updates the
            // cache and reports the breakdown as off. A failed TryGetValue leaves the cache
            // untouched.
            if(_descriptor.FuelFailure != null && _telemetryService.TryGetValue(TelemetryId.NoFuel, out var isNoFuelValue) && isNoFuelValue != _isNoFuel)
            {
                _isNoFuel = isNoFuelValue;
                _breakdownHandler.SetBreakdownState(Breakdown.Id.NoFuel, _isNoFuel == 1);
            }

            if(_descriptor.MotorFailure != null && _telemetryService.TryGetValue(TelemetryId.EngineFailure, out var isMotorFailureValue) && isMotorFailureValue != _isEngineFailure)
            {
                _isEngineFailure = isMotorFailureValue;
                _breakdownHandler.SetBreakdownState(Breakdown.Id.EngineFailure, _isEngineFailure == 1);
            }
        }
    }
}
