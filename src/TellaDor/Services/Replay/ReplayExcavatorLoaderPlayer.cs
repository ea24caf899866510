/*
 * Replays the recorded pose of the loader's boom, buckets, arm, swing and hydraulic cylinder parts
 * by writing the stored world positions and Euler angles back onto their transforms. InitPlayer
 * gathers seventeen transforms from the descriptor into a fixed order. LoadData reads a short
 * entry count, then frame records keyed by an int index until a -1 sentinel. Play copies the
 * record for a given frame onto the transforms, applying entry i to list slot i, so the list order
 * must match the order in which the entries were written.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayExcavatorLoaderPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        /// <summary>
        /// Transforms in replay-entry order; slot i receives recorded entry i in Play.
        /// </summary>
        private List<Transform> _excavatorComponents = new List<Transform>();

        /// <summary>
        /// Number of transform entries per frame, taken from the stream header. Play loops up to
        /// this value rather than the list size, so transforms past it are left untouched.
        /// </summary>
        private int _length;

        public override void InitPlayer()
        {
            ExcavatorLoaderDescriptor descriptor = GetComponent<ExcavatorLoaderDescriptor>();

            // The order of these Add calls defines the entry index each part maps to, so
            // reordering them swaps which recorded pose drives which part.
            _excavatorComponents.Add(descriptor.boomAxis);
            _excavatorComponents.Add(descriptor.rearBucketAxis);
            _excavatorComponents.Add(descriptor.frontBucketAxis);
            _excavatorComponents.Add(descriptor.armAxis);
            _excavatorComponents.Add(descriptor.swingAxis);
            _excavatorComponents.Add(descriptor.boomToArmUpCylinder.axis);
            _excavatorComponents.Add(descriptor.boomToArmUpCylinder.piston);
            _excavatorComponents.Add(descriptor.boomToArmUpCylinder.link);
            _excavatorComponents.Add(descriptor.boomToArmDownCylinder.axis);
            _excavatorComponents.Add(descriptor.boomToArmDownCylinder.piston);
            _excavatorComponents.Add(descriptor.boomToArmDownCylinder.link);
            _excavatorComponents.Add(descriptor.boomToSwingCylinder.axis);
            _excavatorComponents.Add(descriptor.boomToSwingCylinder.piston);
            _excavatorComponents.Add(descriptor.boomToSwingCylinder.link);
            _excavatorComponents.Add(descriptor.bucketToBoomCylinder.axis);
            _excavatorComponents.Add(descriptor.bucketToBoomCylinder.piston);
            _excavatorComponents.Add(descriptor.bucketToBoomCylinder.link);

        }

        public override void Play(int index)
        {
            ReplayMultipleTransformData data = RecordData.Get(index);

            for (int i = 0; i < _length; i++)
            {
                // Position and rotation are set in world space, so the recorded values are applied
                // regardless of the parts' parent hierarchy.
                _excavatorComponents[i].position = data.Transforms[i].Position;
                _excavatorComponents[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // The header stores the count as a 16-bit short, which is widened to int here.
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            // The header precedes the frames, and _length must be known before any frame can be
            // sized.
            LoadDefaultData(reader);

            // Each frame record starts with its int frame index; a value of -1 marks the end of
            // the stream section.
            int index = reader.ReadInt32();

            while (index != -1)
            {
                // Each frame gets a fresh container sized by the header count, which Read then
                // fills from the stream.
                ReplayMultipleTransformData frameReplayData = new ReplayMultipleTransformData(_length);
                frameReplayData.Read(reader);
                RecordData.Add(index, frameReplayData);
                index = reader.ReadInt32();
            }

            // Called once after every recorded frame has been added, passing lastIndex to the
            // timeline.
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            // After this the list is null, so Play must not run once the player is destroyed.
            _excavatorComponents.Clear();
            _excavatorComponents = null;
        }
    }
}
