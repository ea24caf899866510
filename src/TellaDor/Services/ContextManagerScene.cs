/*
 * Mirrors runtime changes of the main vehicle's cargo, the scenery dumpers' load level and the
 * wind direction into the context service's ModifiedExerciseParameteres dictionary as menu-ready
 * strings. Init receives the services by injection. For the vehicle and physic environment
 * services, it subscribes at once if the service is already ready; otherwise it waits for
 * OnServiceReady, removes that one-shot handler and subscribes then. Each change handler only
 * overwrites keys the dictionary already holds and never adds one, so whoever fills the dictionary
 * decides which parameters are tracked.
 */
using VehicleDynamics;
using VehicleFactory;

namespace TellaDor.Services
{
   public class ContextManagerScene
    {
        private IContextService contextService;
        private IVehicleService vehicleService;
        private IVehicleConfigurationParserService vehicelConfigurationParserService;
        private IPhysicEnvironmentService physicEnvironmentService;
        private ICargo cargo;
        private ISceneryCargoManager sceneryCargoManager;

        /// <summary>
        /// The terrain operations service is optional in the container. Without it
        /// sceneryCargoManager stays null and dumper load changes are never tracked.
        /// </summary>
        [Zenject.Inject]
        private void Init(IContextService context, IVehicleService vehicle, IPhysicEnvironmentService physicEnvironment, IVehicleConfigurationParserService vehicleConfigurationParser, [Zenject.InjectOptional] IDeformableTerrainsOperationsService deformableMeshesOperationsService)
        {
            contextService = context ;
            vehicleService = vehicle;
            vehicelConfigurationParserService = vehicleConfigurationParser;
            physicEnvironmentService = physicEnvironment;
            if(deformableMeshesOperationsService != null)
            {
                sceneryCargoManager = deformableMeshesOperationsService.GetCargoManager();
            }
            // Both ready checks cover either start order: a service that became ready before this
            // object was injected will not raise OnServiceReady again, so waiting only for the
            // event would miss it.
            if (vehicleService.IsServiceReady)
                SubscribeToVehicleReady();
            else
                vehicleService.OnServiceReady += OnServiceReady;

            if (physicEnvironmentService.IsServiceReady)
                SubscribeToChangesWindDirection();
            else
                physicEnvironmentService.OnServiceReady += OnWindServiceReady;                 
        }

        private void OnChangeWindDirection(PhysicEnvironmentService.WindDirection direction)
        {
            // The physic environment service converts the dynamics enum into the menu key written
            // here.
            if(contextService.ModifiedExerciseParameteres.ContainsKey("WIND_DIRECTION"))                       
                contextService.ModifiedExerciseParameteres["WIND_DIRECTION"] = physicEnvironmentService.GetMenuKeyWindDirection(direction);           
        }

        private void OnWindServiceReady(IService service)
        {
            physicEnvironmentService.OnServiceReady -= OnWindServiceReady;
            SubscribeToChangesWindDirection();
        }

        private void OnServiceReady(IService service)
        {
            vehicleService.OnServiceReady -= OnServiceReady;
            SubscribeToVehicleReady();
        }       

        private void SubscribeToChangesWindDirection()
        {
            physicEnvironmentService.OnServiceReady -= OnServiceReady;
            physicEnvironmentService.OnChangeWindDirection += OnChangeWindDirection;
        }
       
        private void SubscribeToVehicleReady()
        {
            // The cargo is fetched once, when the vehicle service is ready, and reused by
            // UpdateLoad. A vehicle without an ICargo interior component simply gets no load
            // tracking.
            cargo = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ICargo>();
            if (cargo != null)
                cargo.OnLoadChanged += OnLoadChanged;
            if(sceneryCargoManager != null)
            {
                sceneryCargoManager.OnDumpersLoadLevelChanged += OnDumpersChargeChanged;
            }
        }

        private void OnLoadChanged()
        {
            UpdateLoad();
        }
        private void OnDumpersChargeChanged()
        {
            UpdateDumpersCharge();
        }

        private void UpdateLoad()
        {
            // Fill level is written with two decimals, so 0.5 becomes "0.50" with the current
            // culture's separator. The positions and viscosity go through the parser service,
            // which turns dynamics values into menu values.
            if (contextService.ModifiedExerciseParameteres.ContainsKey("WEIGHT_CHARGE"))
                contextService.ModifiedExerciseParameteres["WEIGHT_CHARGE"] = cargo.FillLevel().ToString("0.00");
            if (contextService.ModifiedExerciseParameteres.ContainsKey("POSITION_CHARGE"))
                contextService.ModifiedExerciseParameteres["POSITION_CHARGE"] = vehicelConfigurationParserService.ParseLongitudinalLoadFromDynamicsToMenu(cargo.LongitudinalPosition);
            if (contextService.ModifiedExerciseParameteres.ContainsKey("LAT_POSITION_CHARGE"))
                contextService.ModifiedExerciseParameteres["LAT_POSITION_CHARGE"] = vehicelConfigurationParserService.ParseLateralLoadFromDynamicsToMenu(cargo.LateralPosition);
            if (contextService.ModifiedExerciseParameteres.ContainsKey("VERT_POSITION_CHARGE"))
                contextService.ModifiedExerciseParameteres["VERT_POSITION_CHARGE"] = vehicelConfigurationParserService.ParseVerticalLoadFromDynamicsToMenu(cargo.VerticalPosition);
            if (contextService.ModifiedExerciseParameteres.ContainsKey("CHARGE_VISCOSITY"))
                contextService.ModifiedExerciseParameteres["CHARGE_VISCOSITY"] = vehicelConfigurationParserService.ParseViscosityLevelFromDynamicsToMenu(cargo.Viscosity);

        }

        private void UpdateDumpersCharge()
        {
            // Reads the manager's DumpersLoadLevelSettedFromPI and formats it with two decimals,
            // like the cargo fill level.
            if (contextService.ModifiedExerciseParameteres.ContainsKey("SCENE_DUMPERS_WEIGHT_CHARGE"))
                contextService.ModifiedExerciseParameteres["SCENE_DUMPERS_WEIGHT_CHARGE"] = sceneryCargoManager.DumpersLoadLevelSettedFromPI.ToString("0.00");
        }
    }
}
