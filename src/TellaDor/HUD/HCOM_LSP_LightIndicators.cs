/*
 * Drives the dashboard warning lamps from data bus values, gated by the ignition key. The lamps
 * are parking brake, warning, oil pressure, battery, temperature, seat belt, engine fault and
 * slow-speed mode. InitDict maps bus keys to lamp images, so the shared ApplyOnPanel can light
 * every image registered for a key. Separate callbacks handle the belt, slow-speed mode, ignition
 * and engine state. The key state and the engine flag are stored fields that those callbacks read,
 * so a lamp's visibility depends on the order in which bus values arrive.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_LSP_LightIndicators : GenericPanelHandler
    {
        /// <summary>
        /// Last engine-running value; HandleIgnition uses it to light the check lamps while in
        /// Drive with the engine stopped.
        /// </summary>
        private bool _isEngineRunning;

        private bool _initialStateBelt;
        private bool _initialStateBattery;
        private bool _initialStateRotatory;
        /// <summary>
        /// Starts at Off, so lamps gated on the key stay hidden until an ignition value other than
        /// Off arrives.
        /// </summary>
        private IgnitionState _keyState = IgnitionState.Off;
        
        private HDES_LSP_LightIndicators _descLightIndicators;
        private TellaDor.Services.IInputService _inputService;
        
        private IEnumerator<float> _coroutine;
        private int _failuresActive;

        [Inject]
        private void Construct(TellaDor.Services.IInputService inputService)
        { 
            _inputService = inputService;
        }

        #region ICOMService_Methods
        /// <summary>
        /// Reads _descLightIndicators, which InitializeComponent assigns before its base call, so
        /// the descriptor must be set whenever this runs.
        /// </summary>
        protected override void InitDict()
        {
            base.InitDict();

            // ApplyOnPanel iterates every image listed under the key it receives, so each entry
            // added here is lit or hidden by that key's value.
            AddSprite(DataBusKey.HandBrake, _descLightIndicators.ParkingBreak);
            AddSprite(DataBusKey.WarningLights, _descLightIndicators.Warning);
            AddSprite(DataBusKey.LowMotorOilPressure, _descLightIndicators.OilPressure);
            AddSprite(DataBusKey.BatteryFailure, _descLightIndicators.Battery);
            AddSprite(DataBusKey.MotorOilTem, _descLightIndicators.HighTemperature);
            AddSprite(DataBusKey.Belt, _descLightIndicators.SeatBelt);
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLightIndicators = GetComponent<HDES_LSP_LightIndicators>();
            base.InitializeComponent(screen, descriptor);
            Initialized = true;
            
        }

        /// <summary>
        /// Belt is registered in InitDict but is routed to HandleBeltEvent, whose lamp logic is
        /// inverted. TurtleMode, Belt and Breakdown use write subscriptions, while the other keys
        /// use change subscriptions.
        /// </summary>
        protected override void SubscribeToBus()
        {
            databus.SubscribeOnWriteValue(DataBusKey.TurtleMode, HandleTurtleEvent);
            databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.LowMotorOilPressure, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.SubscribeOnWriteValue(DataBusKey.Belt, HandleBeltEvent);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }


        /// <summary>
        /// IsEngineRunning(false) turns the engine-fault lamp on, and DisplayIndicators(false) then
        /// hides it along with all the others, so the panel starts fully dark with _isEngineRunning
        /// false.
        /// </summary>
        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
            DisplayIndicators(false);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnWriteValue(DataBusKey.TurtleMode, HandleTurtleEvent);
            databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.LowMotorOilPressure, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
            databus.UnsubscribeOnWriteValue(DataBusKey.Belt, HandleBeltEvent);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
            databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
        }

        #endregion

        #region CallBacks

        private void HandleTurtleEvent(DataBusObject obj)
        {
            var isActive = (bool)obj.Value;
            SetActive(_descLightIndicators.SlowSpeedMode, isActive && _keyState != IgnitionState.Off);
        }
        private void HandleBeltEvent(DataBusObject obj)
        {
            var isActive = (bool)obj.Value;
            // The seat-belt lamp is lit only when the Belt value is false and the key is not Off.
            SetActive(_descLightIndicators.SeatBelt, !isActive && _keyState != IgnitionState.Off);
        }
        /// <summary>
        /// In Drive with the engine stopped, the engine-fault, battery, temperature and
        /// oil-pressure lamps all light. Once the engine is running, a later ignition value clears
        /// all four.
        /// </summary>
        private void HandleIgnition(DataBusObject dataBusObject)
        {
            var idKeyState = (int)dataBusObject.Value;
            _keyState = (IgnitionState)idKeyState;
            
            SetActive(_descLightIndicators.MotorFailure, _keyState == IgnitionState.Drive && !_isEngineRunning);

            SetActive(_descLightIndicators.Battery, _keyState == IgnitionState.Drive && !_isEngineRunning);

            SetActive(_descLightIndicators.HighTemperature, _keyState == IgnitionState.Drive && !_isEngineRunning);

            SetActive(_descLightIndicators.OilPressure, _keyState == IgnitionState.Drive && !_isEngineRunning);
        }

        /// <summary>
        /// Only a stopped engine changes a lamp here: it lights the engine-fault lamp whatever the
        /// key position. A running engine just updates the flag for HandleIgnition.
        /// </summary>
        private void IsEngineRunning(DataBusObject dataBusObject)
        {
            _isEngineRunning = (bool)dataBusObject.Value;
            if (!_isEngineRunning)
            {
                SetActive(_descLightIndicators.MotorFailure, true);
            }
        }

        /// <summary>
        /// Every image registered for the key follows the bool value, but stays hidden while the
        /// key is Off.
        /// </summary>
        protected override void ApplyOnPanel(DataBusObject dataBusObject)
        {
            foreach (var image in sprites[dataBusObject.Id])
            {
                SetActive(image, (bool)dataBusObject.Value && _keyState != IgnitionState.Off);
            }
        }

        #endregion
        
        #region Private_Methods
        /// <summary>
        /// Shows or hides all eight lamps together; with the key Off they stay hidden even when
        /// state is true.
        /// </summary>
        private void DisplayIndicators(bool state)
        {
            var isActive = state && _keyState != IgnitionState.Off;
            
            SetActive(_descLightIndicators.ParkingBreak, isActive);
            SetActive(_descLightIndicators.Warning, isActive);
            SetActive(_descLightIndicators.MotorFailure, isActive);
            SetActive(_descLightIndicators.HighTemperature, isActive);
            SetActive(_descLightIndicators.OilPressure, isActive);
            SetActive(_descLightIndicators.Battery, isActive);
            SetActive(_descLightIndicators.SlowSpeedMode, isActive);
            SetActive(_descLightIndicators.SeatBelt, isActive);
        }

        /// <summary>
        /// Applies the same rule as HandleTurtleEvent, but takes an input event's button state
        /// instead of a bus value.
        /// </summary>
        private void TurtleEvent(InputEventData inputEventData)
        {
            SetActive(_descLightIndicators.SlowSpeedMode, _keyState != IgnitionState.Off && inputEventData.GetButton());
        }

        private void OnVehicleBreakdown(DataBusObject dataBusObject)
        {
            var failure = (VehicleDynamics.Breakdown.Breakdown)dataBusObject.Value;
        }

        #endregion

    }
}
