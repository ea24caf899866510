/*
 * Records and replays a cyclist's steering blend by writing the animator's "TurningCoef" float
 * back from a recorded timeline. InitPlayer must run first so the descriptor is cached. Play reads
 * one recorded float per frame and writes it to the animator. Pause and Unpause freeze and resume
 * the animator by toggling its enabled flag.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayCyclistAnimationPlayer : ReplayBasePlayer<DataTypes.ReplayFloatData>
    {
        SMKTrafficVehicleGraphicsDescriptor descriptor;   
        public override void InitPlayer()
        {
            // The descriptor is cached once here. Play, Pause and Unpause all return early if it
            // or its animator is missing.
            descriptor = GetComponent<SMKTrafficVehicleGraphicsDescriptor>();
            AnimatorUtils.InitAnimatorWithoutWarnings(descriptor.VehicleAnimator);
            
        }
        
        /// <summary>
        /// This player has no header block to read. The matching recorder's WriteDefaultData writes
        /// nothing.
        /// </summary>
        public override void LoadDefaultData(BinaryReader reader)
        {
        }
        
        public override void Play(int index)
        {
            if (descriptor == null || descriptor.VehicleAnimator == null)
                {
                return;
            }
            
            // Each timeline entry holds one float, the TurningCoef value written by the recorder.
            var recorderData = RecordData.Get(index);

            descriptor.VehicleAnimator.SetFloat(ReplayCyclistUtils.TurningCoefId, recorderData.Value);
        }

        public override void Pause()
        {
            if (descriptor == null || descriptor.VehicleAnimator == null)
            {
                return;
            }
            // A disabled Animator stops evaluating, so the last TurningCoef pose stays on screen
            // while playback is paused.
            descriptor.VehicleAnimator.enabled = false;
        }

        public override void Unpause()
        {
            if (descriptor == null || descriptor.VehicleAnimator == null)
            {
                return;
            }
            descriptor.VehicleAnimator.enabled = true;
        }
    }
}
