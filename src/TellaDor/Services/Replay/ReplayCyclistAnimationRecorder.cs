/*
 * Samples a cyclist or scooter animator's TurningCoef parameter and writes a ReplayFloatData entry
 * only when that value changes. currentStatus holds the last value written, and HasToRecord
 * compares the live value against it. DoRecord refreshes it before writing, so each later
 * comparison is against the most recent entry. The player reads these entries back and writes them
 * to the same parameter.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayCyclistAnimationRecorder : ReplayBaseRecorder
    {
        SMKTrafficVehicleGraphicsDescriptor descriptor;
        ReplayFloatData currentStatus;

        public override RecorderID ID
        {
            get { return RecorderID.CYCLIST_ANIMATION; }
        }

        protected override void Init()
        {
            descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            AnimatorUtils.InitAnimatorWithoutWarnings(descriptor.VehicleAnimator);
            // Seeding currentStatus here gives HasToRecord a baseline before anything has been
            // written.
            currentStatus = GetAnimatorStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // The stored status is updated before writing, so the next HasToRecord compares
            // against this new value and stays false until the parameter moves again.
            currentStatus = GetAnimatorStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Note that this returns true when the stored and current values differ, and on the
            // first frame so the timeline has a starting entry.
            return !MathUtils.AreEquals(currentStatus.Value, GetAnimatorValue()) || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            // The recorder is only attached to objects with a graphics descriptor whose name
            // passes the filter below.
            if (ObjectUtil.IsNull(GetComponent<SMKTrafficVehicleGraphicsDescriptor>()))
            {
                return false;
            }
            // For example, "Vespa_02" qualifies, while "Cyclist_Crossing_01" is rejected because
            // it contains "Crossing".
            return (gameObject.name.Contains("Cyclist") || gameObject.name.Contains("Vespa")) && !gameObject.name.Contains("Crossing");
        }

        private ReplayFloatData GetAnimatorStatus()
        {
            return new ReplayFloatData(GetAnimatorValue());
        }

        private float GetAnimatorValue()
        {
            // If the animator is absent, 0 is reported. That is compared and recorded like any
            // real value.
            if (!ObjectUtil.IsNull(descriptor.VehicleAnimator))
            {
                return descriptor.VehicleAnimator.GetFloat(ReplayCyclistUtils.TurningCoefId);
            }
            return 0;
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // The base defaults are applied first, and then only Rate is overridden.
            Rate = 8;
        }
    }

}
