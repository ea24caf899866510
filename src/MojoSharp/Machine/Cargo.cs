/*
 * Controls dumper load levels: the user vehicle's cargo container and the scenery dumpers handled
 * by the optional deformable terrain service. Zenject calls Initialize with the vehicle service,
 * which subscribes InitializeCargo so the container is looked up once the vehicle is reported
 * ready. Until then cargoContainer stays null, and it also stays null if no main vehicle exists at
 * that point.
 */
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace MojoSharp.Machine
{
    public class Cargo : Class
    {
        private IVehicleService vehicleService;
        private VehicleCargoContainer cargoContainer;

        [InjectOptional] private IDeformableTerrainsOperationsService deformableTerrainService;

        public Cargo(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) :
            base(vm, stack, context, mainThread)
        {
        }

        [Inject]
        private void Initialize(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            vehicleService.SubscribeVehicleReady(InitializeCargo);
        }

        private void InitializeCargo()
        {
            cargoContainer = vehicleService.MainVehicle?.GetComponentInVehicle<VehicleCargoContainer>();
        }
        
        [ClassMethod("void", "", "Sets scenery dumpers' load level to 0.")]
        public void SetDumpersEmpty()
        {
            MainThread.Execute(() => deformableTerrainService.GetCargoManager().SetDumpersLoadLevel0());
        }

        [ClassMethod("void", "int pct", "Sets user dumper's load level to a percentage.")]
        public void SetUserDumperLoadPct()
        {
            var percentage = Stack.PopNumber();
            // The script gives a percentage, divided by 100 into the ratio the container expects,
            // so 50 becomes 0.5.
            MainThread.Execute(() => cargoContainer.SetCargoRatioFromOthers(percentage / 100));
        }
    }
}
