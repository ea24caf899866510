/*
 * Shows breakdown warnings on a bus-driven panel. It passes engine state, key state and the fuel
 * and engine failure flags read from the data bus to a BreakdownHandler. InitializeComponent
 * registers a breakdown only for the failure sprites the descriptor provides, and then base
 * initialization runs. Bus callbacks later switch those breakdowns on or off, and SetInitialValues
 * shuts them all off.
 */
using Breakdown = VehicleDynamics.Breakdown;
using TellaDor;
using VehicleDynamics;

namespace TellaDor.HUD {
    public class HCOM_BP_BreakdownHandler : GenericPanelHandler
    {
        protected HDES_BP_Breakdown _descriptor;

        private BreakdownHandler _breakdownHandler;
        private bool _isMotorFailure;
        private bool _isFuelFailure;

        /// <summary>
        /// Each state setter updates the base panel first and then copies the value into the
        /// breakdown handler, so both hold the same state.
        /// </summary>
        protected override bool IsEngineRunning {
            set {
                base.IsEngineRunning = value;
                _breakdownHandler.IsEngineRunning = value;
            }
        }

        protected override int KeyState {
            set {
                base.KeyState = value;
                _breakdownHandler.KeyState = value;
            }
        }

        /// <summary>
        /// The descriptor and breakdown handler are set before base.InitializeComponent, so any
        /// override reached from it, such as InitDict or the state setters, finds them assigned.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_BP_Breakdown)descriptor;
            _breakdownHandler = new BreakdownHandler();
            InitializeBreakdowns();
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// Each breakdown starts with settings built from its sprite and false; a descriptor
        /// without that sprite gets no entry.
        /// </summary>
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

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _breakdownHandler.ShutoffBreakdowns();
        }

        protected override void InitDict()
        {
            if (_descriptor.FuelFailure)
                AddSprite(DataBusKey.NoFuel, _descriptor.FuelFailure);
            if (_descriptor.MotorFailure)
                AddSprite(DataBusKey.EngineFailure, _descriptor.MotorFailure);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();

            if (_descriptor.FuelFailure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.NoFuel, OnNoFuel);
            }

            if (_descriptor.MotorFailure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.EngineFailure, OnEngineFailure);
            }
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();

            if (_descriptor.FuelFailure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.NoFuel, OnNoFuel);
            }

            if (_descriptor.MotorFailure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.EngineFailure, OnEngineFailure);
            }
        }

        /// <summary>
        /// The bus value must be a boxed bool, because any other type makes the unboxing cast
        /// throw; the same holds for OnNoFuel.
        /// </summary>
        private void OnEngineFailure(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.EngineFailure, (bool)obj.Value);
        }

        private void OnNoFuel(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.NoFuel, (bool)obj.Value);
        }
    }
}
