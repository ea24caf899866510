/*
 * Drives a breakdown warning panel from data-bus events. For each failure indicator the descriptor
 * provides, it registers an entry with a BreakdownHandler, maps a sprite to the indicator's bus
 * key and subscribes a callback. InitializeComponent builds the handler and fills its breakdown
 * table before the base initialization runs. After that, each bus callback turns its boolean value
 * into a SetBreakdownState call. Engine failure and overheating share state: their two flags are
 * ORed, so an overheating event also lights the engine-failure breakdown and the motor-failure
 * indicator. Engine and key state written to the panel are forwarded to the handler so both see
 * the same values.
 */
using Breakdown = VehicleDynamics.Breakdown;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Besides the descriptor and the handler, this panel keeps only the two engine-related flags
    /// itself. All other breakdown state is passed straight to _breakdownHandler.
    /// </summary>
    public class HCOM_BreakdownHandler : GenericPanelHandler
    {
        /// <summary>
        /// Set by the cast in InitializeComponent. Every other member reads it, so none of them may
        /// run before that call.
        /// </summary>
        private HDES_Breakdown _descriptor;
        /// <summary>
        /// Created anew on each InitializeComponent call. It holds the table filled by
        /// InitializeBreakdowns and receives every state change from the bus callbacks.
        /// </summary>
        private BreakdownHandler _breakdownHandler;
        /// <summary>
        /// Last overheating value from the bus. OnEngineFailure and DisplayIndicators combine it
        /// with the engine-failure value.
        /// </summary>
        private bool _isOverheatingFailure;
        /// <summary>
        /// Last engine-failure value from the bus. It is ORed with _isOverheatingFailure, so either
        /// one being true marks the engine as failed.
        /// </summary>
        private bool _isEngineFailure;

        /// <summary>
        /// Each write updates the base panel first and then the breakdown handler, keeping the two
        /// in step.
        /// </summary>
        protected override bool IsEngineRunning
        {
            set
            {
                base.IsEngineRunning = value;
                _breakdownHandler.IsEngineRunning = value;
            }
        }

        /// <summary>
        /// Forwarded the same way as IsEngineRunning: base first, then the handler.
        /// </summary>
        protected override int KeyState
        {
            set
            {
                base.KeyState = value;
                _breakdownHandler.KeyState = value;
            }
        }

        /// <summary>
        /// Order matters here. _descriptor and _breakdownHandler must be assigned, and the
        /// breakdowns registered, before base.InitializeComponent. Overrides the base may call
        /// during its setup, such as SetInitialValues, InitDict and SubscribeToBus, read both
        /// fields. Initialized is set only after the base setup returns.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_Breakdown) descriptor;
            _breakdownHandler = new BreakdownHandler();
            InitializeBreakdowns();
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
        }

        /// <summary>
        /// Adds one entry per indicator the descriptor supplies, keyed by Breakdown.Id, and pairs
        /// each indicator with false. Each of the twelve ids appears once, so a freshly created
        /// handler never receives a repeated key. An indicator whose field tests false gets no
        /// entry.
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
                // EngineFailure is registered on its own, even though OnOverheating also writes to
                // this id.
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
            
            if (_descriptor.WheelMisalingnment)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.WheelMisalignment, 
                    new BreakdownHandler.BreakdownSettings(_descriptor.WheelMisalingnment, false));
            }
            
            if (_descriptor.Puncture)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.Puncture, 
                    new BreakdownHandler.BreakdownSettings(_descriptor.Puncture, false));
            }
            
            if (_descriptor.SuspensionFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.SuspensionFailure, 
                    new BreakdownHandler.BreakdownSettings(_descriptor.SuspensionFailure, false));
            }
            
            if (_descriptor.ClutchBroken)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.ClutchBroken, 
                    new BreakdownHandler.BreakdownSettings(_descriptor.ClutchBroken, false));
            }
            
            // The descriptor field noBattery backs the LowBatteryFailure id, not BatteryFailure.
            // Both ids can be registered side by side.
            if (_descriptor.noBattery)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.LowBatteryFailure,
                    new BreakdownHandler.BreakdownSettings(_descriptor.noBattery, false));
            }

            if (_descriptor.BatteryFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.BatteryFailure,
                    new BreakdownHandler.BreakdownSettings(_descriptor.BatteryFailure, false));
            }
        }

        /// <summary>
        /// After the base values are set, the handler shuts off its registered breakdowns.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            _breakdownHandler.ShutoffBreakdowns();

            // TirePressure has no entry in the breakdown table, so it is hidden here directly.
            if (ObjectUtil.IsNotNull(_descriptor.TirePressure))
            {
                SetActive(_descriptor.TirePressure, false);
            }
        }

        /// <summary>
        /// Maps each bus key to its descriptor sprite. This list is wider than the breakdown table:
        /// oil, motor preheating, transmission oil temperature, broken wheel, broken rearview, low
        /// cooling and tire pressure get sprites here but no breakdown entry. Apart from tire
        /// pressure, none of these has a callback in this class.
        /// </summary>
        protected override void InitDict()
        {
            if (_descriptor.ServiceBrake)
            {
                AddSprite(DataBusKey.BrakeFailure, _descriptor.ServiceBrake);
            }

            if (_descriptor.SteeringSystemFailure)
            {
                AddSprite(DataBusKey.SteeringBroken, _descriptor.SteeringSystemFailure);
            }
            
            if (_descriptor.FuelFailure)
            {
                AddSprite(DataBusKey.NoFuel, _descriptor.FuelFailure);
            }

            if (ObjectUtil.IsNotNull(_descriptor.OverHeatedMotor))
            {
                AddSprite(DataBusKey.Overheating, _descriptor.OverHeatedMotor);
            }

            if (ObjectUtil.IsNotNull(_descriptor.MotorFailure))
            {
                AddSprite(DataBusKey.EngineFailure, _descriptor.MotorFailure);
            }

            if (_descriptor.LightsFailure)
            {
                AddSprite(DataBusKey.LightsFailure, _descriptor.LightsFailure);
            }

            if (_descriptor.noBattery)
            {
                AddSprite(DataBusKey.LowBatteryFailure, _descriptor.noBattery);
            }
            
            if (_descriptor.OilFailure)
            {
                AddSprite(DataBusKey.OilFailure, _descriptor.OilFailure);
            }

            if (_descriptor.MotorPreheating)
            {
                AddSprite(DataBusKey.MotorPreheating, _descriptor.MotorPreheating);
            }
            
            if (_descriptor.TransmissionOilTemperature)
            {
                AddSprite(DataBusKey.TransmissionOilTemperature, _descriptor.TransmissionOilTemperature);
            }
            
            if (_descriptor.BatteryFailure)
            {
                AddSprite(DataBusKey.BatteryFailure, _descriptor.BatteryFailure);
            }
            
            if (_descriptor.BrokenWheel)
            {
                AddSprite(DataBusKey.BrokenWheel, _descriptor.BrokenWheel);
            }
            
            if (_descriptor.BrokenRearview)
            {
                AddSprite(DataBusKey.BrokenRearview, _descriptor.BrokenRearview);
            }
            
            if (_descriptor.LowCooling)
            {
                AddSprite(DataBusKey.LowCooling, _descriptor.LowCooling);
            }
            
            if (_descriptor.Puncture)
            {
                AddSprite(DataBusKey.Puncture, _descriptor.Puncture);
            }
            
            if (_descriptor.WheelMisalingnment)
            {
                AddSprite(DataBusKey.WheelMisalignment, _descriptor.WheelMisalingnment);
            }
            
            if (_descriptor.SuspensionFailure)
            {
                AddSprite(DataBusKey.SuspensionFailure, _descriptor.SuspensionFailure);
            }
            
            if (_descriptor.ClutchBroken)
            {
                AddSprite(DataBusKey.ClutchBroken, _descriptor.ClutchBroken);
            }

            if (_descriptor.TirePressure)
            {
                AddSprite(DataBusKey.TirePressureFailure, _descriptor.TirePressure);
            }
        }

        /// <summary>
        /// Subscribes a callback only for indicators the descriptor has, so a panel lacking an
        /// indicator never handles its events. UnsubscribeToBus tests the same fields, which lets
        /// it remove exactly what was added here.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            
            // EngineFailure events reach OnEngineFailure only when the motor-failure indicator
            // exists. Without it, _isEngineFailure stays false.
            if (_descriptor.MotorFailure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.EngineFailure, OnEngineFailure);
            }
            
            if (_descriptor.OverHeatedMotor != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.Overheating, OnOverheating);
            }
            
            if (_descriptor.FuelFailure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.NoFuel, OnNoFuel);
            }
            
            if (_descriptor.LightsFailure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.LightsFailure, OnLightsFailure);
            }
            
            if (_descriptor.ServiceBrake != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.BrakeFailure, OnBrakeFailure);
            }
            
            if (_descriptor.SteeringSystemFailure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.SteeringBroken, OnSteeringBroken);
            }
            
            if (_descriptor.ClutchBroken != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.ClutchBroken, OnClutchBroken);
            }
            
            if (_descriptor.Puncture != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.Puncture, OnPuncture);
            }

            if (_descriptor.SuspensionFailure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.SuspensionFailure, OnSuspensionFailure);
            }
     
            if (_descriptor.WheelMisalingnment != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.WheelMisalignment, OnWheelMisalignment);
            }
            
            // Tire pressure changes go to ApplyOnPanel instead of the breakdown handler, which
            // matches its absence from the breakdown table.
            if (_descriptor.TirePressure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.TirePressureFailure, ApplyOnPanel);
            }
            
            // noBattery drives the LowBatteryFailure key, the same pairing used in
            // InitializeBreakdowns and InitDict.
            if (_descriptor.noBattery != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.LowBatteryFailure, OnLowBattery);
            }

            if (_descriptor.BatteryFailure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.BatteryFailure, OnBatteryFailure);
            }
        }

        /// <summary>
        /// Mirrors SubscribeToBus condition for condition, with the same delegates. A subscription
        /// added there without its counterpart here stays attached after unsubscribing.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            
            if (_descriptor.MotorFailure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.EngineFailure, OnEngineFailure); 
            }
            
            if (_descriptor.OverHeatedMotor != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.Overheating, OnOverheating); 
            }
            
            if (_descriptor.FuelFailure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.NoFuel, OnNoFuel);
            }
            
            if (_descriptor.LightsFailure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.LightsFailure, OnLightsFailure);
            }
            
            if (_descriptor.ServiceBrake != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.BrakeFailure, OnBrakeFailure);
            }
            
            if (_descriptor.SteeringSystemFailure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.SteeringBroken, OnSteeringBroken);
            }
            
            if (_descriptor.ClutchBroken != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.ClutchBroken, OnClutchBroken);
            }
            
            if (_descriptor.Puncture != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.Puncture, OnPuncture);
            }

            if (_descriptor.SuspensionFailure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.SuspensionFailure, OnSuspensionFailure);
            }
     
            if (_descriptor.WheelMisalingnment != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.WheelMisalignment, OnWheelMisalignment);
            }

            if (_descriptor.TirePressure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.TirePressureFailure, ApplyOnPanel);
            }
            
            if (_descriptor.noBattery != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.LowBatteryFailure, OnLowBattery);
            }

            if (_descriptor.BatteryFailure != null)
            {
                databus.UnsubscribeOnChangeValue(DataBusKey.BatteryFailure, OnBatteryFailure);
            }
        }

        /// <summary>
        /// The motor-failure indicator follows the combined flags rather than state. For example,
        /// with overheating true and engine failure false, it is still shown.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);

            if (_descriptor.MotorFailure != null)
            {
                SetActive(_descriptor.MotorFailure, _isEngineFailure || _isOverheatingFailure);
            }
        }

        /// <summary>
        /// This callback and the other single-breakdown callbacks unbox obj.Value as bool. A value
        /// that is not a boxed bool makes the cast throw InvalidCastException.
        /// </summary>
        private void OnNoFuel(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.NoFuel, (bool)obj.Value);
        }
        
        private void OnLowBattery(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.LowBatteryFailure, (bool)obj.Value);
        }
        
        private void OnBatteryFailure(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.BatteryFailure, (bool)obj.Value);
        }
        
        /// <summary>
        /// Overheating also drives the EngineFailure breakdown, but only when the descriptor has a
        /// motor-failure indicator. Example: overheating arrives true while _isEngineFailure is
        /// false, so EngineFailure is set to true. When overheating later clears, EngineFailure
        /// falls back to the engine flag alone.
        /// </summary>
        private void OnOverheating(DataBusObject obj)
        {
            // Cached before use so that later OnEngineFailure and DisplayIndicators calls see the
            // current value.
            _isOverheatingFailure = (bool)obj.Value;
            _breakdownHandler.SetBreakdownState(Breakdown.Id.Overheating, _isOverheatingFailure);

            if (_descriptor.MotorFailure != null)
            {
                _breakdownHandler.SetBreakdownState(Breakdown.Id.EngineFailure, _isOverheatingFailure || _isEngineFailure);
            }  
        }
        
        /// <summary>
        /// EngineFailure stays on while overheating is true. With _isOverheatingFailure true, an
        /// incoming false still sets EngineFailure to true.
        /// </summary>
        private void OnEngineFailure(DataBusObject obj)
        {
            _isEngineFailure = (bool)obj.Value;
            _breakdownHandler.SetBreakdownState(Breakdown.Id.EngineFailure, _isEngineFailure || _isOverheatingFailure);
        }
        
        private void OnLightsFailure(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.LightsFailure, (bool)obj.Value);
        }
        
        private void OnBrakeFailure(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.BrakeFailure, (bool)obj.Value);
        }
        
        private void OnSteeringBroken(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.SteeringBroken, (bool)obj.Value);
        }
        
        private void OnClutchBroken(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.ClutchBroken, (bool)obj.Value);
        }
        
        private void OnPuncture(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.Puncture, (bool)obj.Value);
        }
        
        private void OnSuspensionFailure(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.SuspensionFailure, (bool)obj.Value);
        }
        
        private void OnWheelMisalignment(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.WheelMisalignment, (bool)obj.Value);
        }
    }
}
