/*
 * Mirrors the dead-man pedal button into the component's IsDead flag each frame once ready: true
 * while the button is held, false when it is released.
 */
namespace VehicleDynamics.Input
{
    public class DeadManComponentInput : VehicleComponentInput<IDeadMan>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int DeadManPedalInputAction = 450;

        public override void Update()
        {
            if (!isReady)
                return;

            component.IsDead = inputService.GetButton(DeadManPedalInputAction);
        }
    }
}
