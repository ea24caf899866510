/*
 * Drives a vehicle HUD panel that shows breakdown warnings, passing data-bus failure values and
 * door or ramp failure events into an AdditionalBreakdownHandler that owns the breakdown state and
 * its coroutines. InitializeComponent builds that handler from the panel descriptor and registers
 * the breakdowns the descriptor provides. The base panel then runs its setup hooks, which this
 * class overrides. The handler must exist before the first hook runs, and engine-running and
 * key-state values are mirrored into it through the property setters. Every bus or event
 * subscription made in SubscribeToBus has a matching removal in UnsubscribeToBus.
 */
using Breakdown = VehicleDynamics.Breakdown;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_AdditionalBreakdownHandler : GenericPanelHandler
    {
        /// <summary>
        /// Cast from the descriptor given to InitializeComponent; every hook below reads it, so it
        /// must be set before the base class calls them.
        /// </summary>
        private HDES_AdditionalBreakdown _descriptor;
        /// <summary>
        /// Holds the breakdown state and runs its coroutines; it is rebuilt on each
        /// InitializeComponent call.
        /// </summary>
        private AdditionalBreakdownHandler _breakdownHandler;
        
        /// <summary>
        /// Interior components of the main vehicle, used only for their failure events; either may
        /// be null, and the subscribe and unsubscribe code skips a null one.
        /// </summary>
        private IDoorCollection _doorCollection;
        private IRampControl _rampControl;

        /// <summary>
        /// Last values received for Overheating and EngineFailure, kept because the engine failure
        /// indicator shows when either one is true.
        /// </summary>
        private bool _isOverheatingFailure;
        private bool _isEngineFailure;

        /// <summary>
        /// Only the setter is overridden, so reads use the base getter; each write goes to both the
        /// base panel and the breakdown handler so the two never disagree.
        /// </summary>
        protected override bool IsEngineRunning { set
        {
            base.IsEngineRunning = value;
            _breakdownHandler.IsEngineRunning = value;

        } }
        
        /// <summary>
        /// Same pattern as IsEngineRunning: the key state is written to the base panel and
        /// forwarded to the breakdown handler.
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
        /// The handler is created and breakdowns registered before base.InitializeComponent,
        /// because base setup may call the overridden hooks that use _breakdownHandler. The door
        /// and ramp components are looked up only afterwards.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_AdditionalBreakdown) descriptor;
            _breakdownHandler = new AdditionalBreakdownHandler(_descriptor, coroutineService);
            
            InitializeBreakdowns();
            
            base.InitializeComponent(screen, descriptor);
            
            _doorCollection = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IDoorCollection>();
            _rampControl = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IRampControl>();

            Initialized = true;
        }

        /// <summary>
        /// Registers only the six breakdowns handled through SetBreakdownState, each only when its
        /// descriptor entry is set, with the descriptor entry and false as its settings. Clutch,
        /// puncture, suspension and wheel misalignment are not registered; they go through
        /// SetAdditionalBreakdownState instead.
        /// </summary>
        private void InitializeBreakdowns()
        {
            if (_descriptor.FuelFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.NoFuel, new BreakdownHandler.BreakdownSettings(_descriptor.FuelFailure, false));
            }
            if (_descriptor.OverHeatedMotor)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.Overheating, new BreakdownHandler.BreakdownSettings(_descriptor.OverHeatedMotor, false));
            }
            if (_descriptor.MotorFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.EngineFailure, new BreakdownHandler.BreakdownSettings(_descriptor.MotorFailure, false));
            }
            if (_descriptor.LightsFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.LightsFailure, new BreakdownHandler.BreakdownSettings(_descriptor.LightsFailure, false));
            }
            if (_descriptor.ServiceBrake)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.BrakeFailure, new BreakdownHandler.BreakdownSettings(_descriptor.ServiceBrake, false));
            }
            if (_descriptor.SteeringSystemFailure)
            {
                _breakdownHandler.Breakdowns.Add(Breakdown.Id.SteeringBroken, new BreakdownHandler.BreakdownSettings(_descriptor.SteeringSystemFailure, false));
            }
        }

        /// <summary>
        /// After base initial values, asks the handler to switch off all breakdowns and hides the
        /// tire pressure element when the descriptor has one.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            _breakdownHandler.ShutoffBreakdowns();
            
            if (ObjectUtil.IsNotNull(_descriptor.TirePressure))
            {
                SetActive(_descriptor.TirePressure, false);
            }
        }

        /// <summary>
        /// Links each data-bus key to its descriptor sprite, adding only entries the descriptor
        /// sets. This covers more keys than SubscribeToBus handles with its own callbacks, such as
        /// oil, battery and cooling.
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
        /// Each callback is subscribed only when its descriptor entry is not null. Tire pressure
        /// goes straight to ApplyOnPanel rather than through the breakdown handler.
        /// </summary>
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            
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
            if (_descriptor.TirePressure != null)
            {
                databus.SubscribeOnChangeValue(DataBusKey.TirePressureFailure, ApplyOnPanel);
            }

            // Both a door close failure and a ramp retract failure lead to the same locked door
            // logic in OnRetractingFailed.
            if (ObjectUtil.IsNotNull(_doorCollection))
            {
                _doorCollection.OnCloseFailed += OnCloseFailed;
            }
            if (ObjectUtil.IsNotNull(_rampControl))
            {
                _rampControl.OnRetractingFailed += OnRetractingFailed;
            } 
        }
        
        /// <summary>
        /// Must mirror SubscribeToBus exactly, with the same null checks and the same handler
        /// delegates, or a subscription would be left attached to the bus or to the vehicle
        /// components after the panel unsubscribes.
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
            
            if (ObjectUtil.IsNotNull(_doorCollection))
            {
                _doorCollection.OnCloseFailed -= OnCloseFailed;
            }
            if (ObjectUtil.IsNotNull(_rampControl))
            {
                _rampControl.OnRetractingFailed -= OnRetractingFailed;
            } 
        }

        /// <summary>
        /// The motor failure indicator is on when either cached flag is true. The locked doors
        /// element starts hidden, and the info frame is shown whatever state is passed in.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            base.DisplayIndicators(state);
            SetActive(_descriptor.MotorFailure, (_isEngineFailure || _isOverheatingFailure));

            if (ObjectUtil.IsNotNull(_descriptor.LockedDoors))
            {
                SetActive(_descriptor.LockedDoors, false);
            }
			
            if (ObjectUtil.IsNotNull(_descriptor.AdditionalInfoFrame))
            {
                SetActive(_descriptor.AdditionalInfoFrame, true);
            }
            
            // Runs after the base indicators are shown, so the handler's additional breakdown
            // state is applied on top of them.
            _breakdownHandler.SetInitialAdditionalBreakdownState();
        }

        /// <summary>
        /// Unlike DisplayIndicators, the info frame here follows the passed state and the cached
        /// engine flags are not applied.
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
        /// When the engine stops, the handler's coroutines are stopped. Reading IsEngineRunning
        /// here uses the value the base class has just set.
        /// </summary>
        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            base.OnEngineRunning(dataBusObject);

            if (!IsEngineRunning)
            {
                _breakdownHandler.StopCoroutines();
            }
        }

        /// <summary>
        /// Every bus callback unboxes obj.Value as bool; a value of any other type throws an
        /// InvalidCastException, and a null value throws a NullReferenceException.
        /// </summary>
        private void OnNoFuel(DataBusObject obj)
        {
            _breakdownHandler.SetBreakdownState(Breakdown.Id.NoFuel, (bool)obj.Value);
        }

        /// <summary>
        /// Updates both the overheating breakdown and the combined engine failure. Example: with
        /// _isEngineFailure false, Overheating true sets EngineFailure true. Overheating going back
        /// to false then clears EngineFailure as well.
        /// </summary>
        private void OnOverheating(DataBusObject obj)
        {
            _isOverheatingFailure = (bool) obj.Value;

            _breakdownHandler.SetBreakdownState(Breakdown.Id.Overheating, _isOverheatingFailure);
            _breakdownHandler.SetBreakdownState(Breakdown.Id.EngineFailure, _isOverheatingFailure || _isEngineFailure);
        }
        
        /// <summary>
        /// Only EngineFailure is updated, still combined with the cached overheating flag, so a
        /// running overheat keeps the engine failure shown even after the engine failure value
        /// turns false.
        /// </summary>
        private void OnEngineFailure(DataBusObject obj)
        {
            _isEngineFailure = (bool) obj.Value;
            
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

        /// <summary>
        /// The next four failures use SetAdditionalBreakdownState because they are not registered
        /// in the handler's Breakdowns in InitializeBreakdowns.
        /// </summary>
        private void OnClutchBroken(DataBusObject obj)
        {
            _breakdownHandler.SetAdditionalBreakdownState(Breakdown.Id.ClutchBroken, (bool)obj.Value);
        }

        private void OnPuncture(DataBusObject obj)
        {
            _breakdownHandler.SetAdditionalBreakdownState(Breakdown.Id.Puncture, (bool)obj.Value);
        }
        
        private void OnSuspensionFailure(DataBusObject obj)
        {
            _breakdownHandler.SetAdditionalBreakdownState(Breakdown.Id.SuspensionFailure, (bool)obj.Value);
        }
        
        private void OnWheelMisalignment(DataBusObject obj)
        {
            _breakdownHandler.SetAdditionalBreakdownState(Breakdown.Id.WheelMisalignment, (bool)obj.Value);
        }

        /// <summary>
        /// The door index and door are ignored; any failed close is treated the same as a failed
        /// ramp retract.
        /// </summary>
        private void OnCloseFailed(int arg1, VehicleDynamics.Door arg2)
        {
            OnRetractingFailed();
        }

        /// <summary>
        /// The condition reduces to IsEngineRunning || KeyState == 0. Example: engine off with
        /// KeyState 0 sets the locked door to true, engine off with KeyState 1 sets it to false,
        /// and a running engine always sets it to true.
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
        /// Stops the handler's coroutines after the base close, so no breakdown coroutine keeps
        /// running after the panel closes.
        /// </summary>
        protected override void Close()
        {
            base.Close();
            _breakdownHandler.StopCoroutines();
        }
    }
}
