/*
 * Replays a free-route pedestrian's animator "Speed" float, one value per recorded frame. The
 * animator is looked up on this object first and then in its children. LoadDefaultData reads
 * nothing, matching the recorder's empty header. Play, Pause and Unpause all do nothing when no
 * animator was found.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayFreeRoutePedestrianAnimationPlayer : ReplayBasePlayer<ReplayFloatData>
    {
        /// <summary>
        /// The parameter hash is computed once so that Play avoids a string lookup on every frame.
        /// </summary>
        private int animSpeed = Animator.StringToHash("Speed");
        private Animator animator;
        private int length;


        public override void InitPlayer()
        {
            // The animator may sit on this object or on a child; children are searched only when
            // it is not found here.
            animator = GetComponent<Animator>();
            if (ObjectUtil.IsNull(animator))
            {
                animator = transform.GetComponentInChildren<Animator>();
                if (ObjectUtil.IsNull(animator))
                {
                    Debug.LogError("Pedestrian with no animator");
                }
            }

            AnimatorUtils.InitAnimatorWithoutWarnings(animator);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            if (animator == null)
            {
                return;
            }

            // Writes the recorded speed into the animator; the animator then drives the matching
            // animation.
            animator.SetFloat(animSpeed, RecordData.Get(index).Value);
        }

        public override void Pause()
        {
            if (animator == null)
            {
                return;
            }

            // Disabling the animator freezes the pose while playback is paused.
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
