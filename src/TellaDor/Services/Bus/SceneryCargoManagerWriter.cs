/*
 * Copies the scenery cargo manager's load and unload counters onto the bus each time Write runs.
 * Create gets the cargo manager from the deformable terrains operations service. It returns null
 * when either the service or its cargo manager is missing, so callers must handle getting no
 * writer. Dispose releases nothing.
 */
namespace TellaDor.Services.Bus {

    public class SceneryCargoManagerWriter : IBusWriter
    {
        private IDataBusService bus;
        private ISceneryCargoManager sceneryCargoManager;

        /// <summary>
        /// Both checks are needed: a null service skips the GetCargoManager call, and a present
        /// service that returns no cargo manager also yields no writer.
        /// </summary>
        public static SceneryCargoManagerWriter Create(IDataBusService bus,
            IDeformableTerrainsOperationsService deformableMeshesOperationService)
        {
            ISceneryCargoManager sceneryCargoManager = null;

            if (deformableMeshesOperationService != null)
            {
                sceneryCargoManager = deformableMeshesOperationService.GetCargoManager();
            }

            if (sceneryCargoManager != null)
            {
                return new SceneryCargoManagerWriter(bus, sceneryCargoManager);
            }
            return null;
        }

        public SceneryCargoManagerWriter(IDataBusService bus, ISceneryCargoManager sceneryCargoManager)
        {
            this.bus = bus;
            this.sceneryCargoManager = sceneryCargoManager;
        }

        public void Write()
        {
            bus.Write(DataBusKey.CargoInVehicle, sceneryCargoManager.CargoInVehicle);
            bus.Write(DataBusKey.SandUnloadedOnDumper, sceneryCargoManager.SandUnloadedOnDumper);
            bus.Write(DataBusKey.RocksUnloadedOnDumper, sceneryCargoManager.RocksUnloadedOnDumper);
            bus.Write(DataBusKey.SandUnloadedOnGround, sceneryCargoManager.SandUnloadedOnGround);
            bus.Write(DataBusKey.RocksUnloadedOnGround, sceneryCargoManager.RocksUnloadedOnGround);
            bus.Write(DataBusKey.MaterialUnloadedOnCrusher, sceneryCargoManager.MaterialUnloadedOnCrusher);
            // Key and property names differ here: LoadCycles carries LoadCyclesCounter, and
            // UnloadedCargo further down carries CargoUnloaded.
            bus.Write(DataBusKey.LoadCycles, sceneryCargoManager.LoadCyclesCounter);
            bus.Write(DataBusKey.WastedCargo, sceneryCargoManager.WastedCargo);
            bus.Write(DataBusKey.UnloadedCargo, sceneryCargoManager.CargoUnloaded);
        }

        public void Dispose()
        {
        }
    }
}
