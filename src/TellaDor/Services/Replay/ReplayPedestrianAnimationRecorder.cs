using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records a traffic pedestrian's animator Speed, AngularSpeed and Direction, writing a frame
    /// whenever one of them changes.
    /// </summary>
    public class ReplayPedestrianAnimationRecorder : ReplayBaseRecorder
    {
        private Animator animator;
        private ReplayMultipleFloatData currentStatus;

        public override RecorderID ID => RecorderID.PEDESTRIAN_ANIMATION;

        protected override void Init()
        {
            // The animator may sit on this object or on one of its parents.
            animator = GetComponentInParent<Animator>();
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
            currentStatus = GetAnimatorStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            currentStatus = GetAnimatorStatus();
            currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return !currentStatus.Equals(GetAnimatorStatus()) || FirstFrame;
        }

        /// <summary>
        /// Pedestrians only; crossing pedestrians and free-route ones have their own recorders.
        /// </summary>
        public override bool ShouldAddRecorder()
        {
            return name.Contains("Pedestrian") && !name.Contains("Crossing") && ObjectUtil.IsNull(GetComponent<FreeRouteEntityAnimationDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 8;
        }

        /// <summary>
        /// Without an animator the three values are 0, so the recording still holds three floats a
        /// frame.
        /// </summary>
        private ReplayMultipleFloatData GetAnimatorStatus()
        {
            if (ObjectUtil.IsNull(animator))
            {
                return new ReplayMultipleFloatData(0f, 0f, 0f);
            }
            return new ReplayMultipleFloatData(animator.GetFloat(ReplayPedestrianAnimationPlayer.SpeedId),
                                               animator.GetFloat(ReplayPedestrianAnimationPlayer.AngularSpeedId),
                                               animator.GetFloat(ReplayPedestrianAnimationPlayer.DirectionId));
        }
    }
}
