/*
 * Publishes snowplow rotary light status and, when fitted, emergency light status from the light
 * controller. A writer exists only for vehicles whose 3D model carries a rotating light container
 * descriptor.
 */
using VehicleDynamics;

namespace TellaDor.Services.Bus {
    public class ExtendedLightsWriter : IBusWriter {
        private IDataBusService bus;
        private IVehicleLightsController lightController;

        /// <summary>
        /// Static, so it is shared by every instance and overwritten by each Create call, including
        /// calls that return null.
        /// </summary>
        private static bool hasEmergencyLights;

        public static ExtendedLightsWriter Create(IDataBusService bus, IVehicleService vehicle, IVehicleLightsController lightController) {
            // The flag is set for this vehicle before the writer that reads it is built.
            hasEmergencyLights = vehicle.MainVehicle.Model3D.GetComponent<SnowPlowDescriptor>() != null;
            if (vehicle.MainVehicle.Model3D.GetComponent<SelectionRotatingLightContainerDescriptor>() != null)
            {
                return new ExtendedLightsWriter(bus, lightController);
            }
            else
            {
                return null;
            }
        }

        private ExtendedLightsWriter(IDataBusService bus, IVehicleLightsController lightController) {
            this.bus = bus;
            this.lightController = lightController;
        }

        public void Write() {
            // Emergency lights are sent only when the main vehicle's model carried a
            // SnowPlowDescriptor at the latest Create call.
            if (hasEmergencyLights)
            {
                bus.Write(DataBusKey.SnowplowEmergencyLights, lightController.GetLightStatus(VehicleLightsController.LightID.Emergency));
            }
            bus.Write(DataBusKey.SnowplowRotaryLights, lightController.GetLightStatus(VehicleLightsController.LightID.Rotary));
        }
        public void Dispose()
        { }
    }
}
