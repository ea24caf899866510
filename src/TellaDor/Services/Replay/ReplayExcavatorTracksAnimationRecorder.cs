/*
 * Records the "Speed" float of the left and right track animators, which
 * ReplayExcavatorTracksAnimationPlayer plays back. Init prepares both animators and captures an
 * initial status. WriteDefaultData writes the number of values as a short. HasToRecord compares a
 * fresh reading with the last written status, so a frame is written on the first frame or whenever
 * either speed changes. DoRecord re-reads the speeds and writes them.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayExcavatorTracksAnimationRecorder : ReplayBaseRecorder
    {
        private TracksDescriptor _descriptor;
        /// <summary>
        /// Last status written, used as the baseline for change detection.
        /// </summary>
        private ReplayMultipleAnimationFloatData _currentStatus;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.EXCAVATOR_TRACKS;
            }
        }

        protected override void WriteDefaultData()
        {
            // Writes 2, since GetTracksAnimatorSpeeds always returns two values; the player reads
            // this with ReadInt16.
            Writer.Write((short)_currentStatus.Status.Count);
        }

        protected override void Init()
        {
            _descriptor = GetComponent<TracksDescriptor>();
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.leftTrack);
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.rightTrack);

            // Captured here so that HasToRecord has a baseline before any frame is written.
            _currentStatus = GetTracksAnimatorSpeeds();
        }

        protected override void DoRecord()
        {
            _currentStatus = GetTracksAnimatorSpeeds();
            _currentStatus.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Comparison uses ReplayMultipleAnimationFloatData.Equals. FirstFrame forces an
            // initial write even when the speeds are unchanged.
            return !_currentStatus.Equals(GetTracksAnimatorSpeeds()) || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<TracksDescriptor>());
        }

        private ReplayMultipleAnimationFloatData GetTracksAnimatorSpeeds()
        {
            // Insert at 0 and then at 1 on an empty list is the same as appending: left is stored
            // at index 0 and right at index 1.
            List<float> animationStatuses = new List<float>(2);
            animationStatuses.Insert(0, _descriptor.leftTrack.GetFloat("Speed"));
            animationStatuses.Insert(1, _descriptor.rightTrack.GetFloat("Speed"));

            return new ReplayMultipleAnimationFloatData(animationStatuses);
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();

            // Overrides the base rate for this recorder.
            Rate = 4;
        }

        protected override void Dispose()
        {
            // Base disposal runs before the cached status is cleared.
            base.Dispose();
            if (_currentStatus is not null)
            {
                _currentStatus.Clear();
            }

            _currentStatus = null;
        }
    }
}
