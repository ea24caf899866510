using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Replays a traffic pedestrian's animator Speed, AngularSpeed and Direction. Without an
    /// animator every call does nothing.
    /// </summary>
    public class ReplayPedestrianAnimationPlayer : ReplayBasePlayer<ReplayMultipleFloatData>
    {
        /// <summary>
        /// The parameter names are hashed once and shared, so Play does no string lookups.
        /// </summary>
        public static readonly int SpeedId = Animator.StringToHash("Speed");
        public static readonly int AngularSpeedId = Animator.StringToHash("AngularSpeed");
        public static readonly int DirectionId = Animator.StringToHash("Direction");

        private Animator animator;

        public override void InitPlayer()
        {
            // The animator may be on this object or on any parent.
            animator = GetComponentInParent<Animator>();
            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                // Each frame holds three floats in a fixed order: Speed at index 0, AngularSpeed
                // at 1 and Direction at 2.
                ReplayMultipleFloatData data = new ReplayMultipleFloatData(3);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            // Without an animator, Play, Pause and Unpause all return early.
            if (animator == null)
            {
                return;
            }

            ReplayMultipleFloatData data = RecordData.Get(index);
            animator.SetFloat(SpeedId, data.Status[0]);
            animator.SetFloat(AngularSpeedId, data.Status[1]);
            animator.SetFloat(DirectionId, data.Status[2]);
        }

        public override void Pause()
        {
            if (animator == null)
            {
                return;
            }
            // Disabling the animator freezes the pose while paused, and Unpause enables it again.
            animator.enabled = false;
        }

        public override void Unpause()
        {
            if (animator == null)
            {
                return;
            }
            animator.enabled = true;
        }
    }
}
