/*
 * Each Write publishes the main vehicle's retarder and clutch values, a combined trailer-brake
 * flag, and the steering, pedal, horn and hand-accelerator input axes to the data bus. The vehicle
 * components are looked up once in the constructor, so vehicles or trailers added later are not
 * picked up.
 */
using System.Linq;
using VehicleDynamics;

namespace TellaDor.Services.Bus
{
    public class VehicleInputWriter : IBusWriter
    {
        private IVehicleInput mainVehicleInput;
        private IVehicleInput[] trailersInput;
        private IDataBusService bus;
        private IInputService inputService;
        private IVehicleBrakes vehicleBrakes;

        public static VehicleInputWriter Create(IDataBusService bus, IVehicleService vehicleService, IInputService inputService)
        {
            return new VehicleInputWriter(bus, vehicleService,inputService);
        }

        public VehicleInputWriter(IDataBusService bus, IVehicleService vehicleService, IInputService inputService)
        {
            this.bus = bus;
            this.inputService = inputService;

            mainVehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            trailersInput = vehicleService.Trailers.Select(t => t.Dynamics.GetInteriorComponent<IVehicleInput>()).ToArray();
            // Write reads vehicleBrakes whenever mainVehicleInput exists, so a vehicle with an
            // input component also needs a brakes component.
            vehicleBrakes = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleBrakes>();
        }

        public void Write()
        {
            if (mainVehicleInput != null)
            {
                bus.Write(DataBusKey.Retarder, vehicleBrakes.RetarderLevel());
                bus.Write(DataBusKey.RetarderTorque, vehicleBrakes.RetarderTorque());
                bus.Write(DataBusKey.ClutchPedal, mainVehicleInput.ClutchPedal());
            }

            // True only if there is at least one trailer and every trailer reports a trailer
            // brake. Two trailers reporting true and false give false, and no trailers give false.
            bool isTrailerBrake = trailersInput.Length > 0;
            for(int i = 0; i < trailersInput.Length; i++)
            { 
                isTrailerBrake &= trailersInput[i].IsTrailerBrake();
            }
            bus.Write(DataBusKey.IsTrailerBrake, isTrailerBrake);     

            WriteWithInputService();
        }

        void WriteWithInputService()
        {
            // Without an input service, the axis keys are not written at all.
            if (inputService != null)
            {
                bus.Write(DataBusKey.SteerPosition, inputService.GetAxis(InputActions.VEH_STEER));
                bus.Write(DataBusKey.GasPedal, inputService.GetAxis(InputActions.VEH_GAS));
                bus.Write(DataBusKey.BrakePedal, inputService.GetAxis(InputActions.VEH_BRAKE));
                bus.Write(DataBusKey.Horn, inputService.GetAxis(InputActions.HORN));
                // Any hand-accelerator axis value above 0.01 turns the LED on; for example, 0.005
                // leaves it off.
                bus.Write(DataBusKey.HandAcceleratorLED, inputService.GetAxis(InputActions.VEH_HAND_ACCELERATOR) > 0.01f);
            }              
        }

        public void Dispose()
        {            
            // Write must not run after Dispose, because it reads the trailer array.
            trailersInput = null;
        }
    }
}
