/*
 * Records a free-route pedestrian's animator "Speed" float whenever it changes. The recorder is
 * attached only when a FreeRouteEntityAnimationDescriptor is present. Init finds the animator on
 * the object or its children and takes an initial reading. HasToRecord compares the live value
 * with the last written one through MathUtils.AreEquals, and the first frame is always written.
 * DoRecord reads the value again and writes it. No header data is written.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayFreeRoutePedestrianAnimationRecorder : ReplayBaseRecorder
    {
        private int animSpeed = Animator.StringToHash("Speed");
        private Animator animator;
        /// <summary>
        /// Last value written, used as the baseline for change detection.
        /// </summary>
        private ReplayFloatData currentStatus;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.FREEROUTEPEDESTRIAN_ANIM;
            }
        }

        protected override void Init()
        {
            // Falls back to child objects when the animator is not on this object; an error is
            // logged when neither has one.
            animator = GetComponent<Animator>();

            if (ObjectUtil.IsNull(animator))
            {
                animator = transform.GetComponentInChildren<Animator>();
                if (ObjectUtil.IsNull(animator))
                {
                    Debug.LogError("Pedestrian with no animator");
                }
            }

            // The initial reading gives HasToRecord something to compare against.
            currentStatus = GetAnimatorStatus();
        }

        /// <summary>
        /// Empty because the player's LoadDefaultData reads nothing.
        /// </summary>
        protected override void WriteDefaultData() {}

        protected override void DoRecord()
        {
            currentStatus = GetAnimatorStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // MathUtils.AreEquals does the float comparison, so only changes it reports as unequal
            // trigger a new frame.
            return !MathUtils.AreEquals(currentStatus.Value, GetAnimatorValue()) || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<FreeRouteEntityAnimationDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();

            // Overrides the base rate for this recorder.
            Rate = 10;
        }

        private ReplayFloatData GetAnimatorStatus()
        {
            return new ReplayFloatData(GetAnimatorValue());
        }

        private float GetAnimatorValue()
        {
            // Without an animator the value reads as 0, so recording still works and stores zeros.
            if (!ObjectUtil.IsNull(animator))
            {
                return animator.GetFloat(animSpeed);
            }
            return 0;
        }
    }
}
