/*
 * Turns excavator cab controls into three ignition-failure causes on every Update: hand throttle
 * open, auto-idle on, and hydraulics unlocked. A skip button overrides the other controls and
 * clears all three causes. Every cause is rewritten each frame, so a failure is cleared on the
 * next Update after its condition stops holding.
 */
namespace VehicleDynamics.Input
{
    using System;

    [Serializable]
    public class IgnitionBlocketInput : VehicleComponentInput<IExcavatorIgnitionFailure>
    {
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int handAcceleratorInput = 492;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int IdlingModeInput = 500;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int BlockSticksInputId = 501;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int SkipIgnitionBlockInputId = 502;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int StickBoomInputId = 252;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int StickArmInputId = 257;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int StickBucketInputId = 253;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int StickSwingInputId = 258;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int StickOpenBucketInputId = 503;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int StickCloseBucketInputId = 504;

        /// <summary>
        /// The skip check returns before the per-cause checks. While the skip button is held, no
        /// control can raise a failure.
        /// </summary>
        public override void Update()
        {
            if (inputService.GetButton(SkipIgnitionBlockInputId))
            {
                component.SetIgnitionFailure(ExcavatorIgnitionFailure.Cause.EnabledAccelerator, false, 0f);
                component.SetIgnitionFailure(ExcavatorIgnitionFailure.Cause.EnabledAutoIdle, false, 0f);
                component.SetIgnitionFailure(ExcavatorIgnitionFailure.Cause.UnlockedHydraulics, false, 0f);
                return;
            }

            // The hand throttle counts as enabled at 0.1 and above, and its raw axis value is
            // passed along. For example, 0.05 gives false and 0.3 gives true with 0.3.
            component.SetIgnitionFailure(ExcavatorIgnitionFailure.Cause.EnabledAccelerator, inputService.GetAxis(handAcceleratorInput) >= 0.1f,
                inputService.GetAxis(handAcceleratorInput));
            component.SetIgnitionFailure(ExcavatorIgnitionFailure.Cause.EnabledAutoIdle, inputService.GetButton(IdlingModeInput), 0f);
            // Hydraulics count as unlocked when the lock button is not held. They also count as
            // unlocked when any stick or pedal is moved, even with the lock button held.
            component.SetIgnitionFailure(ExcavatorIgnitionFailure.Cause.UnlockedHydraulics,
                !inputService.GetButton(BlockSticksInputId) || AnyStickOrPedalPressed(), 0f);
        }

        /// <summary>
        /// True when any of the six stick or pedal axes is beyond 0.1 in either direction. Exactly
        /// 0.1 does not count, unlike the &gt;= test used for the hand throttle.
        /// </summary>
        private bool AnyStickOrPedalPressed()
        {
            return Math.Abs(inputService.GetAxis(StickBoomInputId)) > 0.1f
                    || Math.Abs(inputService.GetAxis(StickArmInputId)) > 0.1f
                    || Math.Abs(inputService.GetAxis(StickBucketInputId)) > 0.1f
                    || Math.Abs(inputService.GetAxis(StickSwingInputId)) > 0.1f
                    || Math.Abs(inputService.GetAxis(StickOpenBucketInputId)) > 0.1f
                    || Math.Abs(inputService.GetAxis(StickCloseBucketInputId)) > 0.1f;
        }
    }
}
