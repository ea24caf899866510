using TellaDor.HUD;
using TellaDor.Services;
using VehicleDatabase;
using Zenject;

namespace DIContainer
{
    /// <summary>
    /// Base of the dial gauges (speedometer, tachometer) of the simulator's own vehicle. It gives
    /// the subclass the vehicle's static info and the driver target service, and keeps the dial's
    /// label colours in step with the key, the engine and the lights.
    /// </summary>
    public abstract class HCOM_DashboardHandler : GenericPanelHandler
    {
        [InjectOptional] protected IDriverTargetService _driverTargetService;

        protected UserVehicleHelper userVehicleHelper;

        /// <summary>
        /// The dial the subclass builds; null until then.
        /// </summary>
        protected DashboardHandler _dashboardHandler;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            if (vehicleService != null)
            {
                userVehicleHelper = vehicleService.StaticInfo;
            }

            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.PositionLights, OnLights);
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, OnLights);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, OnLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, OnLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
        }

        protected override void SetInitialValues()
        {
            base.SetInitialValues();
            CheckDashboardState();
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            base.OnIgnitionKey(dataBusObject);
            CheckDashboardState();
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            base.OnEngineRunning(dataBusObject);
            CheckDashboardState();
        }

        private void OnLights(DataBusObject dataBusObject)
        {
            CheckDashboardState();
        }

        protected void CheckDashboardState()
        {
            if (_dashboardHandler != null)
            {
                _dashboardHandler.CheckState(IsEngineRunning, KeyState, IsAnyLightOn());
            }
        }

        protected override void Close()
        {
            base.Close();

            if (_dashboardHandler != null)
            {
                _dashboardHandler.OnDestroy();
            }
        }
    }

    /// <summary>
    /// Instructor-side dial gauge: it waits for the student's vehicle to be known, then calls
    /// OnVehicleServiceReady, where the subclass builds its dial from the remote vehicle's info.
    /// The label colours follow the telemetry key, engine and lights.
    /// </summary>
    public abstract class HCOM_PI_DashboardHandler : GenericPanelHandlerPI
    {
        protected UserVehicleHelper userVehicleHelper;

        protected DashboardHandler _dashboardHandler;

        private bool _vehicleReady;
        private bool _lastLights;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            if (_vehicleService == null)
                return;

            if (_vehicleService.RemoteStaticInfo != null)
            {
                VehicleReady();
            }
            else
            {
                _vehicleService.OnRemoteVehicle += OnRemoteVehicle;
            }
        }

        /// <summary>
        /// Builds the dial once the remote vehicle's static info is there.
        /// </summary>
        protected abstract void OnVehicleServiceReady();

        private void OnRemoteVehicle()
        {
            _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            VehicleReady();
        }

        private void VehicleReady()
        {
            if (_vehicleReady)
                return;

            _vehicleReady = true;
            OnVehicleServiceReady();
            CheckDashboardState();
        }

        protected override void Update()
        {
            base.Update();

            if (!Initialized)
                return;

            bool lights = IsAnyLightOn();

            if (lights != _lastLights)
            {
                _lastLights = lights;
                CheckDashboardState();
            }
        }

        protected override void OnIgnitionKey(int keyState)
        {
            base.OnIgnitionKey(keyState);
            CheckDashboardState();
        }

        protected override void OnEngineRunning(bool isEngineRunning)
        {
            base.OnEngineRunning(isEngineRunning);
            CheckDashboardState();
        }

        protected void CheckDashboardState()
        {
            if (_dashboardHandler != null)
            {
                _dashboardHandler.CheckState(IsEngineRunning, KeyState, IsAnyLightOn());
            }
        }

        protected override void Close()
        {
            base.Close();

            if (_vehicleService != null)
            {
                _vehicleService.OnRemoteVehicle -= OnRemoteVehicle;
            }

            if (_dashboardHandler != null)
            {
                _dashboardHandler.OnDestroy();
            }
        }
    }
}
