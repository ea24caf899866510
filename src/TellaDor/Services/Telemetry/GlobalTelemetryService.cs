using TellaDor.SimulatorModes;
using System;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// This is the Global service always on. It works as a proxy for the different telemetry out there.
    /// It will redirect the message to the proper one. Now there are two posibles:
    ///  - Pi telemetry: Obtain the telemetry from the pi and show it locally and send it to the instructor.
    ///  - Instructor telemetry: In the session we can change the instructor so we need that his telemetry service will change to the PI telemetry, obtain the telemtry information from 
    /// the PI an pass it through the pc
    /// </summary>
    public class GlobalTelemetryService : IGlobalTelemetryService
    {
        
        public string ServiceName => GetType().ToString(); 
        
        public bool IsServiceReady { get; private set; }
        private bool _telemetryPaused;
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public event Action OnSceneTelemetryServiceReady;
        public event Action OnSceneTelemetryServiceNoReady;
        public event Action OnPauseGraph;
        public event Action OnPlayGraph;
	     
        private ITelemetryService _telemetryService;

        private ISimulatorModes _simModes;
        private SignalBus _signalBus;
        public DiContainer Container { get; private set; }

        public HUDVehicleData VehicleInfo { get; set; }

        public GlobalTelemetryService(DiContainer container)
        {
            Container = container;
        }
        
        [Inject]
        private void Inject(ISimulatorModes simulatorModes, [Inject(Optional = true)] SignalBus signalBus)
        {
            _simModes = simulatorModes;
            _signalBus = signalBus;
            
            // Replay pause and play signals are only handled at the instructor; on other
            // installations the flag changes only through Broadcast.
            if(_simModes.InstallationMode ==  Mode.Instructor)
            {
                _signalBus.Subscribe<PauseReplaySignal>(OnPause);
                _signalBus.Subscribe<PlayReplaySignal>(OnPlay);
            }
            // Telemetry starts paused until a scene service is ready or a play signal arrives.
            _telemetryPaused = true;   
            
        }

        private void OnPlay()
        {
            _telemetryPaused = false;
            OnPlayGraph?.Invoke();
        }
        
        private void OnPause()
        {
            _telemetryPaused = true;
            OnPauseGraph?.Invoke();
        }

        public void GlobalInitialization()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }
        
        /// <summary>
        /// Return the telemetry id with the current value. It is the same method that the other telemetries service
        ///  but with the addition that it is a proxy
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public float GetValue(TelemetryId id)
        {
            // Returns 0 while no scene service is subscribed, so callers cannot tell that from a
            // real zero; use TryGetValue.
            if(ObjectUtil.IsNotNull(_telemetryService))
            return _telemetryService.GetValue(id);
            return 0;    
        }
        
        public bool TryGetValue(TelemetryId id, out float value)
        {
            if(ObjectUtil.IsNotNull(_telemetryService))
                return _telemetryService.TryGetValue(id, out value);
            value = 0;
            return false;
        }

        public bool AmSubscribedToService()
        {
            if(ObjectUtil.IsNotNull(_telemetryService)) return  true;
            return false;
        }
        
        /// <summary>
        /// Subscribe a scene telemetry to the global one. From that moment the GlobalTelemetry will redirect all the
        /// Find telemetries to that one service and notify to all them that the telemetry is ready
        /// </summary>
        /// <param name="telemetryService"></param>
        public void SubscribeTelemetryService(ITelemetryService telemetryService)
        {
            // Only one scene service is held at a time; a later subscription replaces the earlier
            // one.
            _telemetryService = telemetryService;
            _telemetryService.OnServiceReady += Broadcast;
        }

        /// <summary>
        /// Runs once per subscription, because it unhooks itself before notifying listeners.
        /// </summary>
        private void Broadcast(IService service)
        {
            _telemetryService.OnServiceReady -= Broadcast;
            // In replay mode the graph stays paused when the service becomes ready; live sessions
            // start unpaused.
            _telemetryPaused = _simModes.IsReplayMode();
            OnSceneTelemetryServiceReady?.Invoke();
        }
        

        public void UnsubscribeTelemetryService()
        {
            if(ObjectUtil.IsNotNull(_telemetryService))
                _telemetryService.OnServiceReady -= Broadcast;
            _telemetryService = null;
            OnSceneTelemetryServiceNoReady?.Invoke();
        }

        /// <summary>
        /// The signal bus is optional, so it can be null here when it was never injected.
        /// </summary>
        public void Dispose()
        {
            if (ObjectUtil.IsNotNull(_signalBus))
            {
                _signalBus.Unsubscribe<PauseReplaySignal>(OnPause);
                _signalBus.Unsubscribe<PlayReplaySignal>(OnPlay);
                _signalBus = null;
            }
        }

        public bool TelemetryPaused()
        {
            return _telemetryPaused;
        }
    }
}
