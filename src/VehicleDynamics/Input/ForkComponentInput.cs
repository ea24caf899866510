/*
 * Passes the fork's lift, tilt, side-shift, forward-shift and open/close axes straight to the
 * lifter component each frame once ready, and sets fork separation from two held buttons.
 */
using UnityEngine;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class ForkComponentInput : VehicleComponentInput<ILifter>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int liftId = 305;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int tiltId = 306;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int sideShiftId = 307;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int forwardShiftId = 308;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int lightsTinesId = 318;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int forkCloseId = 445;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int forkFarId = 446;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int forkOpenCloseId = 538;

        public override void Update()
        {
            if (!isReady)
                return;

            // Axis values are assigned unscaled every frame, so a released axis sends 0.
            component.NormalizedLifterSpeedCmd = inputService.GetAxis(liftId);
            component.NormalizedTiltSpeedCmd = inputService.GetAxis(tiltId);
            component.NormalizedSideSpeedCmd = inputService.GetAxis(sideShiftId);
            component.NormalizedShiftSpeedCmd = inputService.GetAxis(forwardShiftId);
            component.NormalizedOpenForkSpeedCmd = inputService.GetAxis(forkOpenCloseId);

            // Separation is set on every frame a button is held, close to 0 and far to 1. With
            // both held, far wins because it is applied last.
            if (inputService.GetButton(forkCloseId))
                component.SetForkSeparation(0);

            if (inputService.GetButton(forkFarId))
                component.SetForkSeparation(1);
        }
    }
}
