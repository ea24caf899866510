/*
 * Watches for two ignition mistakes on the excavator, each through its own FilteredSignalEdge
 * whose OnHigh goes straight to FireInfractionEvent. One signal is the engine running while the
 * ignition-failure component reports failing. The other is the key held at Ignite while the
 * ignition is blocked and prelubrication is not running. Components are resolved at injection,
 * Init builds both filters and enables Update only when all four components exist. IsInfringing is
 * true while either signal is.
 */
using Zenject;
using VehicleDynamics;

namespace TellaDor.Services.Infraction
{
    public class ExcavatorWrongIgnitionInfraction : InfractionMonobehaviour
    {
        private IEngine engine;
        private IExcavatorIgnitionFailure ignitionfailureController;
        private IHydraulicsPrelubrication prelub;
        private IIgnitionController ignitionController;


        private FilteredSignalEdge flankedWrongIgnition;
        private FilteredSignalEdge flankedBlockedIgnition;

        [Inject]
        void Inject(IVehicleService vehicleService)
        {
            enabled = false;
            // The components are fetched here at injection time, so the main vehicle's dynamics
            // must already exist when Zenject injects this component.
            engine = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
            ignitionfailureController =
                vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IExcavatorIgnitionFailure>();
            prelub = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IHydraulicsPrelubrication>();
            ignitionController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
        }

        public override void Init()
        {
            flankedWrongIgnition = new FilteredSignalEdge(0f, 1f);
            // The base FireInfractionEvent is subscribed directly, without a wrapper method.
            flankedWrongIgnition.OnHigh += FireInfractionEvent;

            // Built with 3 as its first argument, where the wrong-ignition filter uses 0.
            flankedBlockedIgnition = new FilteredSignalEdge(3f, 1f);
            flankedBlockedIgnition.OnHigh += FireInfractionEvent;

            // ignitionController is part of this check.
            if (engine != null && ignitionfailureController != null && prelub != null && ignitionController != null)
            {
                // Any missing component leaves the component disabled, so Unity never calls Update
                // and no absent component is read.
                _initialized = true;
                enabled = true;
            }
        }
        public override bool IsInfringing()
        {
            // Either filter alone makes this true.
            return (flankedWrongIgnition != null && flankedWrongIgnition.RawSignal) ||
                   (flankedBlockedIgnition != null && flankedBlockedIgnition.RawSignal);
        }

        public override void Dispose()
        {
            if(_initialized)
            {
                flankedWrongIgnition.OnHigh -= FireInfractionEvent;
            }
            base.Dispose();
        }
        void Update()
        {
            bool ignitionFailure = ignitionfailureController.IsFailing;
            bool engineWorking = engine.IsWorking();
            // The engine is running while an ignition failure is reported.
            flankedWrongIgnition.Update(engineWorking == true && ignitionFailure == true);

            bool ignitionBlocked = ignitionController.IsBlocked;
            bool startingEngine = ignitionController.KeyStatus == IgnitionState.Ignite;
            bool prelubrication = prelub.IsPrelubricating;
            // Trying to start at Ignite while blocked is flagged only when prelubrication is not
            // running. The same attempt during prelubrication is not flagged.
            flankedBlockedIgnition.Update(ignitionBlocked == true && startingEngine == true && prelubrication == false);
        }
    }
}
