/*
 * Replays the left and right track animators' "Speed" float parameter from recorded frames.
 * LoadData reads a short value count, then frame records keyed by an int index until -1. Play sets
 * index 0 on the left track and index 1 on the right, matching the recorder's capture order. Play
 * skips frames equal to the last applied one. Pause and Unpause stop and resume both animators by
 * toggling enabled.
 */
using System.IO;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayExcavatorTracksAnimationPlayer : ReplayBasePlayer<ReplayMultipleAnimationFloatData>
    {
        private TracksDescriptor _descriptor;
        /// <summary>
        /// Last frame applied, used to skip redundant SetFloat calls.
        /// </summary>
        private ReplayMultipleAnimationFloatData _lastData;
        /// <summary>
        /// Values per frame read from the header; the recorder writes 2.
        /// </summary>
        private int _length;

        public override void InitPlayer()
        {
            _descriptor = GetComponent<TracksDescriptor>();
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.leftTrack);
            AnimatorUtils.InitAnimatorWithoutWarnings(_descriptor.rightTrack);

            // Starts as an empty container, so the first real frame compares unequal to it and
            // gets applied.
            _lastData = new ReplayMultipleAnimationFloatData();
        }

        public override void Play(int index)
        {
            ReplayMultipleAnimationFloatData data = RecordData.Get(index);
            // Equality is decided by ReplayMultipleAnimationFloatData.Equals. When the speeds are
            // unchanged, the animators are not touched.
            if (data.Equals(_lastData))
            {
                return;
            }
            _lastData = data;
            // Index 0 is the left track and index 1 is the right, as in the recorder's
            // GetTracksAnimatorSpeeds.
            _descriptor.leftTrack.SetFloat("Speed", data.Status[0]);
            _descriptor.rightTrack.SetFloat("Speed", data.Status[1]);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            _length = reader.ReadInt16();
        }

        public override void Pause()
        {
            // Disabling the animators freezes the track animation while playback is paused.
            _descriptor.leftTrack.enabled = false;
            _descriptor.rightTrack.enabled = false;
        }

        public override void Unpause()
        {
            _descriptor.leftTrack.enabled = true;
            _descriptor.rightTrack.enabled = true;
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            int index = reader.ReadInt32();

            while (index != -1)
            {
                // Each frame container is sized by the header count before Read fills it.
                ReplayMultipleAnimationFloatData replayExcavatorTracks = new ReplayMultipleAnimationFloatData(_length);
                replayExcavatorTracks.Read(reader);
                RecordData.Add(index, replayExcavatorTracks);
                index = reader.ReadInt32();
            }

            // Closes the timeline after the last recorded frame.
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            // The base cleanup runs first, then the cached frame is cleared and dropped.
            base.DoDestroy();
            if (_lastData is not null)
            {
                _lastData.Clear();
            }

            _lastData = null;
        }
    }
}
