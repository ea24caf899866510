/*
 * Drives the clutch inversely from the inching pedal each frame: pedal 0 gives clutch 1, pedal 0.3
 * gives 0.7, and a full pedal gives 0.
 */
using UnityEngine;

namespace VehicleDynamics.Input
{
    public class FFClutchInput : VehicleComponentInput<IClutch>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int InchingPedalInput = 439;
        public override void Update()
        {
            if (!isReady)
                return;

            component.NormalizedClutch = 1 - inputService.GetAxis(InchingPedalInput);
        }
    }
}
