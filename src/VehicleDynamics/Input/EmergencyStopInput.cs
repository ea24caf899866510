/*
 * Mirrors the emergency-stop button into the component's Stopped flag each frame once ready, so
 * Stopped is true while the button is held.
 */
namespace VehicleDynamics.Input
{
    public class EmergencyStopInput : VehicleComponentInput<IEmergencyStop>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int EmergencyStopInputAction = 452;

        public override void Update()
        {
            if (!isReady)
                return;

            component.Stopped = inputService.GetButton(EmergencyStopInputAction);
        }
    }
}
