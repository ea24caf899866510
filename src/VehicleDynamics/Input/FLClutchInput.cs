/*
 * Drives the clutch inversely from the dead-man axis each frame once ready, so an axis of 0.25
 * sets NormalizedClutch to 0.75.
 */
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class FLClutchInput : VehicleComponentInput<IClutch>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int DeadManInput = 450;
        public override void Update()
        {
            if (!isReady)
                return;

            component.NormalizedClutch = 1 - inputService.GetAxis(DeadManInput);
        }
    }
}
