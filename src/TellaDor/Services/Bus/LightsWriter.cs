/*
 * Reads each tracked light's status from the vehicle lights controller and writes it to a matching
 * bus key whenever Write runs. Unlike the component writers, it holds its own bus and controller
 * references, which are set once through Create. Create is the only way to build one, because the
 * constructor is private. Dispose releases nothing.
 */
namespace TellaDor.Services.Bus {

    public class LightsWriter : IBusWriter
    {
        private IDataBusService bus;
        private IVehicleLightsController lightController;

        /// <summary>
        /// Returns a new writer every time without checking its arguments, unlike the Create
        /// methods that can return null.
        /// </summary>
        public static LightsWriter Create(IDataBusService bus, IVehicleLightsController lightController)
        {
            return new LightsWriter(bus, lightController);
        }

        private LightsWriter(IDataBusService bus, IVehicleLightsController lightController)
        {
            this.bus = bus;
            this.lightController = lightController;
        }

        /// <summary>
        /// Each light ID is mapped by hand to one key, so a new light needs its own line here
        /// before it reaches the bus.
        /// </summary>
        public void Write()
        {
            bus.Write(DataBusKey.PositionLights,  lightController.GetLightStatus(VehicleLightsController.LightID.SideLight));
            bus.Write(DataBusKey.BeamLights,      lightController.GetLightStatus(VehicleLightsController.LightID.DippedBeam));
            bus.Write(DataBusKey.FullBeamLights,  lightController.GetLightStatus(VehicleLightsController.LightID.FullBeam));
            bus.Write(DataBusKey.FrontFogLights,  lightController.GetLightStatus(VehicleLightsController.LightID.FrontFog));
            bus.Write(DataBusKey.RearFogLights,   lightController.GetLightStatus(VehicleLightsController.LightID.RearFog));
            bus.Write(DataBusKey.LeftBlinkerLights,  lightController.GetLightStatus(VehicleLightsController.LightID.LeftBlinker));
            bus.Write(DataBusKey.RightBlinkerLights, lightController.GetLightStatus(VehicleLightsController.LightID.RightBlinker));
            bus.Write(DataBusKey.WarningLights,      lightController.GetLightStatus(VehicleLightsController.LightID.Warning));
            bus.Write(DataBusKey.FrontWorkLights,    lightController.GetLightStatus(VehicleLightsController.LightID.FrontWorkLight));
            bus.Write(DataBusKey.BackWorkLights,     lightController.GetLightStatus(VehicleLightsController.LightID.BackWorkLight));
            bus.Write(DataBusKey.RotaryLight,        lightController.GetLightStatus(VehicleLightsController.LightID.Rotary));
        }

        public void Dispose()
        {

        }
    }
}
