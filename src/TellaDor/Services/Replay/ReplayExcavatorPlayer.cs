/*
 * Replays the excavator's recorded part poses by writing stored world positions and Euler angles
 * back onto seventeen transforms taken from ExcavatorDescriptor. The transform order in InitPlayer
 * is the same as in ReplayExcavatorRecorder.Init, which is what lets entry i of each frame drive
 * list slot i. LoadData reads a short entry count, then frame records keyed by an int index until
 * a -1 sentinel, and closes the timeline at lastIndex. Play looks up the record for a frame and
 * copies every entry onto its transform.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayExcavatorPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        /// <summary>
        /// Transforms in the same order as the recorder's list; slot i receives recorded entry i.
        /// </summary>
        private List<Transform> _excavatorComponents = new List<Transform>();

        /// <summary>
        /// Entry count per frame read from the header. It matches the recorder's list count (17),
        /// and Play loops to this value.
        /// </summary>
        private int _length;

        public override void InitPlayer()
        {
            ExcavatorDescriptor excavatorDescriptor = GetComponent<ExcavatorDescriptor>();

            // This order must stay identical to ReplayExcavatorRecorder.Init; changing one without
            // the other applies poses to the wrong parts.
            _excavatorComponents.Add(excavatorDescriptor.boomAxis);
            _excavatorComponents.Add(excavatorDescriptor.bucketAxis);
            _excavatorComponents.Add(excavatorDescriptor.armAxis);
            _excavatorComponents.Add(excavatorDescriptor.swingAxis);
            _excavatorComponents.Add(excavatorDescriptor.boomCylinder.axis);
            _excavatorComponents.Add(excavatorDescriptor.boomCylinder.piston);
            _excavatorComponents.Add(excavatorDescriptor.boomCylinder.link);
            _excavatorComponents.Add(excavatorDescriptor.armCylinder.axis);
            _excavatorComponents.Add(excavatorDescriptor.armCylinder.piston);
            _excavatorComponents.Add(excavatorDescriptor.armCylinder.link);
            _excavatorComponents.Add(excavatorDescriptor.bucketCylinder.axis);
            _excavatorComponents.Add(excavatorDescriptor.bucketCylinder.piston);
            _excavatorComponents.Add(excavatorDescriptor.bucketCylinder.link);
            _excavatorComponents.Add(excavatorDescriptor.bellcrank.axis);
            _excavatorComponents.Add(excavatorDescriptor.bellcrank.front);
            _excavatorComponents.Add(excavatorDescriptor.bellcrank.bucketAxis);
            _excavatorComponents.Add(excavatorDescriptor.bellcrank.bucketLink);

        }

        public override void Play(int index)
        {
            ReplayMultipleTransformData data = RecordData.Get(index);

            // Both position and rotation are applied in world space for each entry.
            for (int i = 0; i < _length; i++)
            {
                _excavatorComponents[i].position = data.Transforms[i].Position;
                _excavatorComponents[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            // Reads the short that ReplayExcavatorRecorder.WriteDefaultData writes.
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);

            // Each record begins with its int frame index, and -1 ends the section.
            int index = reader.ReadInt32();

            while (index != -1)
            {
                // A fresh container per frame, sized by the header count so that Read consumes
                // exactly one frame's entries.
                ReplayMultipleTransformData frameReplayData = new ReplayMultipleTransformData(_length);
                frameReplayData.Read(reader);
                RecordData.Add(index, frameReplayData);
                index = reader.ReadInt32();
            }

            // Runs once all frames are added and hands lastIndex to the timeline.
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            // Clears and nulls the list, so Play cannot run after destruction.
            _excavatorComponents.Clear();
            _excavatorComponents = null;
        }
    }
}
