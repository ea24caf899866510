/*
 * Drives the fuel and engine-temperature needles from data-bus values through a GasolineHandler.
 * Setup waits for the vehicle service's static info: the handler, the base initialization and the
 * temperature range are created only once that info exists, either at once or from the ready
 * callback. Bus changes are forwarded only while the engine runs with a key state of 0 or more.
 * Key changes and engine start push values from NeedleValueFor, and key state -1 returns both
 * needles to 0.
 */
using UnityEngine;
using VehicleDatabase;

namespace TellaDor.HUD
{
    public class HCOM_GasolineHandler : GenericPanelHandler
    {
        #region Variables
        HDES_TP_Gasoline _descriptor;
        protected NeedleHandler _needleHandler;
        UserVehicleHelper _userVehicleHelper;
        GasolineHandler _gasolineHandler;
        /// <summary>
        /// Kept so the deferred initialization can pass the screen to base.InitializeComponent.
        /// </summary>
        IHScreen _screen;
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// If the vehicle service is not ready, the base initialization and the handler are
        /// skipped, and Initialized stays false until the ready callback finishes the
        /// initialization.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_TP_Gasoline)descriptor;
            _screen = screen;
            _needleHandler = new NeedleHandler(5.0f, databus, coroutineService);

            if (vehicleService.IsServiceReady)
                _userVehicleHelper = vehicleService.StaticInfo;
            else
                vehicleService.OnServiceReady += VehicleServiceOnServiceReady;

            CompleteInitialization();
        }

        private void VehicleServiceOnServiceReady(TellaDor.Services.IService service)
        {
            // Removed first so the callback completes initialization only once.
            vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
            _userVehicleHelper = vehicleService.StaticInfo;
            CompleteInitialization();
        }

        /// <summary>
        /// With the vehicle helper, builds the handler and finishes the base initialization.
        /// </summary>
        private void CompleteInitialization()
        {
            if (_userVehicleHelper != null)
            {
                base.InitializeComponent(_screen, _descriptor);
                _gasolineHandler = new GasolineHandler(_descriptor, coroutineService, _userVehicleHelper, _needleHandler);
                Initialized = true;
            }

            // The temperature range is set only for a needle with a pivot, after the base
            // initialization.
            if (_userVehicleHelper != null && _descriptor.EngineTemperatureNeedle.Pivot != null)
                SetDefaultTempValues();
        }
        #endregion

        #region DataBus
        protected override void SetInitialValues()
        {
            base.SetInitialValues();

            _gasolineHandler.SetInitialValues();
        }
        void SetDefaultTempValues()
        {
            // Replaces the descriptor's authored range with the vehicle's engine settings: minTemp
            // becomes MinValue and breakdownTemp becomes MaxValue.
            _descriptor.EngineTemperatureNeedle.MinValue = _userVehicleHelper.MotorVehicle.SerializedSettings.engineTempSettings.minTemp;
            _descriptor.EngineTemperatureNeedle.MaxValue = _userVehicleHelper.MotorVehicle.SerializedSettings.engineTempSettings.breakdownTemp;
        }
        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
			// Pivot is tested through Unity's object-to-bool conversion, which is false when the
			// pivot is unassigned or destroyed. UnsubscribeToBus repeats these tests, so each
			// subscription gets its removal while the pivots stay the same.
			if(_descriptor.EngineTemperatureNeedle.Pivot)
            	databus.SubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
			if(_descriptor.FuelNeedle.Pivot)
            	databus.SubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
        }
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
			if(_descriptor.EngineTemperatureNeedle.Pivot)
            	databus.UnsubscribeOnChangeValue(DataBusKey.EngineTemperature, OnEngineTemperature);
			if(_descriptor.FuelNeedle.Pivot)
            	databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, OnFillRate);
        }

        void OnEngineTemperature(DataBusObject obj)
        {
            if (ObjectUtil.IsNull(_descriptor.EngineTemperatureNeedle.Pivot))
                return;

            // Changes are dropped unless the engine runs with a key state of 0 or more;
            // OnIgnitionKey reads the value again later.
            if (IsEngineRunning && KeyState >= 0)
                _gasolineHandler.SetEngineTemperatureNeedle(NeedleValueFor(DataBusKey.EngineTemperature));
        }

        void OnFillRate(DataBusObject obj)
        {
            if (ObjectUtil.IsNull(_descriptor.FuelNeedle.Pivot))
                return;

            if (IsEngineRunning && KeyState >= 0)
                _gasolineHandler.SetFuelNeedle(NeedleValueFor(DataBusKey.FillRate));
        }
        
        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            KeyState = (int)dataBusObject.Value;

            // A key state of 0 or more pushes both needles even with the engine off; -1 sends both
            // back to 0, and other negative states do nothing.
            if (KeyState >= 0)
            {
                if (_descriptor.FuelNeedle.Pivot != null)
                    _gasolineHandler.SetFuelNeedle(NeedleValueFor(DataBusKey.FillRate));
                if (_descriptor.EngineTemperatureNeedle.Pivot != null)
                        _gasolineHandler.SetEngineTemperatureNeedle(NeedleValueFor(DataBusKey.EngineTemperature));
            }
            else if (KeyState == -1)
            {
                _gasolineHandler.SetInitialValues();
            }
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            // Sets the flag without calling the base method; stopping the engine sends no new
            // targets.
            IsEngineRunning = (bool)dataBusObject.Value;

            if (IsEngineRunning)
                OnIgnitionKey(new DataBusObject(DataBusKey.IgnitionKey, GetValue(DataBusKey.IgnitionKey, 0)));
        }
        #endregion
    }
}
