/*
 * Forwards raw joystick axes for the wheel loader and excavator controls to the bus. The axis IDs
 * come from the vehicle's interior MachineryInput component. Create returns null when the vehicle
 * has no such component, so callers must handle getting no writer. Write reads the axes only for
 * input groups whose enabled flag is set.
 */
namespace TellaDor.Services.Bus {

    using VehicleDynamics;
    using VehicleDynamics.Input;

    public class MachineryInputWriter : IBusWriter
    {
        private IDataBusService bus;
        private IInputService inputService;
        /// <summary>
        /// Holds the interior component cast to MachineryInput; the as-cast yields null for any
        /// other IMachineryInput implementation.
        /// </summary>
        private MachineryInput _machineryInput;
        
        public MachineryInputWriter(IDataBusService bus, IVehicle vehicle, IInputService inputService)
        {
            this.bus = bus;
            this.inputService = inputService;
            _machineryInput = vehicle.GetInteriorComponent<IMachineryInput>() as MachineryInput;
        }

        public static MachineryInputWriter Create(IDataBusService bus,IVehicle vehicle, IInputService inputService)
        {
            // The lookup and cast are done here first, so that no writer is built for a vehicle
            // without a MachineryInput.
            var machineryInput = vehicle.GetInteriorComponent<IMachineryInput>() as MachineryInput;

            if (machineryInput == null) return null;

            return new MachineryInputWriter(bus, vehicle, inputService);
        }

        public void Dispose()
        {
            return;
        }

        public void Write()
        {
            // With no input service, Write writes nothing at all.
            if (inputService != null)
            {
                if(_machineryInput.wheelLoaderInput.enabled)
                {
                    bus.Write(DataBusKey.LoaderBoomInput, inputService.GetAxis(_machineryInput.wheelLoaderInput.boomId));
                    bus.Write(DataBusKey.LoaderBucketInput, inputService.GetAxis(_machineryInput.wheelLoaderInput.bucketId));
                }

                if(_machineryInput.excavatorBackhoeInput.enabled)
                {
                    bus.Write(DataBusKey.ExcavatorBoomInput, inputService.GetAxis(_machineryInput.excavatorBackhoeInput.boomId));
                    bus.Write(DataBusKey.ExcavatorBucketInput, inputService.GetAxis(_machineryInput.excavatorBackhoeInput.bucketId));
                    bus.Write(DataBusKey.ExcavatorSwingInput, inputService.GetAxis(_machineryInput.excavatorBackhoeInput.swingId));
                    bus.Write(DataBusKey.ExcavatorStickInput, inputService.GetAxis(_machineryInput.excavatorBackhoeInput.stickId));
                }
            }
        }
    }
}
