namespace TellaDor.Services
{
    using global::Zenject;
    using TellaDor.Configuration;
    using TellaDor.SimulatorModes;

    /// <summary>
    /// Utility class for Global, Scene installers
    /// </summary>
    public abstract class JALTALORMonoInstaller : MonoInstaller
    {
        /// <summary>
        /// Utility reference to the configuration service
        /// </summary>
        public static IConfiguration Configuration;

        /// <summary>
        /// Shared instance of the simulator mode service, so it can be accessed from everywhere in the Installer.
        /// </summary>
        public static ISimulatorModes SimMode;

        /// <summary>
        /// Custom services for the vehicle specified in the DataBus
        /// </summary>
        /// <param name="container">Just to pass it to IContextService.</param>
        public static CustomServicesDefinition CustomServicesDefinition(DiContainer container)
        {
            // Both services are resolved before the mode checks, so they must be bound even in
            // replay and editor modes, where the result is null.
            IContextService context = container.Resolve<IContextService>();
            IVehicleDatabaseService vehicleDB = container.Resolve<IVehicleDatabaseService>();

            // Replay mode uses no vehicle custom services. Callers must handle the null.
            if (SimMode.IsReplayMode())
            {
                return null;
            }

            // The training-course editor also returns null.
            if (SimMode.IsTrainingManagerMode())
            {
                return null;
            }

            // In instructor mode, pick the vehicle from the cofig
            string vehicleID = string.Empty;
            // The instructor station reads the vehicle from its own configuration instead of the
            // exercise parameters.
            if (SimMode.IsInstructorMode())
            {
                vehicleID = Configuration.ConfigurationInstructor.ProductInstructorVehicle;
            }
            else
            {
                // Requires the exercise parameters to contain "VEHICLE_TYPE". Otherwise the
                // dictionary lookup throws.
                vehicleID = context.OriginalExerciseParameteres ["VEHICLE_TYPE"]; // These are the exercise params!! 
            }

            // The ID is used as a menu key. The call fails if GetByMenuKey finds no entry, since
            // the result is dereferenced directly.
            return vehicleDB.GetByMenuKey(vehicleID).CustomServiceImpl;
        }
    }
}
