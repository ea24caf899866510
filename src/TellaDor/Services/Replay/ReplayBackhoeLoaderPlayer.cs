/*
 * Replays a backhoe loader's moving parts by writing recorded world positions and Euler angles
 * onto 36 transforms taken from its BackhoeLoaderDescriptor. InitPlayer builds the list, LoadData
 * reads the per-frame transform count and then each frame, and Play copies one frame onto the
 * list. Frames carry no part names, so entry i of a frame lands on entry i of the list.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayBackhoeLoaderPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        /// <summary>
        /// The order is the whole contract. It has to match the list built in
        /// ReplayBackhoeLoaderRecorder.Init item for item, or stored poses land on the wrong parts.
        /// </summary>
        private List<Transform> _backhoeLoaderComponents = new List<Transform>();

        /// <summary>
        /// Transforms per frame, read as a short. The recorder writes its list count, which is 36
        /// with the shown Init.
        /// </summary>
        private int _length;

        public override void InitPlayer()
        {
            var config = GetComponent<BackhoeLoaderDescriptor>();
            // Nine single axes come first, then the bellcrank and cylinder groups. Each group adds
            // its members in a fixed order, for example axis, link and piston for every cylinder.
            _backhoeLoaderComponents.Add(config.ExcavatorBoomAxis);
            _backhoeLoaderComponents.Add(config.ExcavatorBucketAxis);
            _backhoeLoaderComponents.Add(config.ExcavatorSideshiftAxis);
            _backhoeLoaderComponents.Add(config.ExcavatorStickAxis);
            _backhoeLoaderComponents.Add(config.ExcavatorSwingAxis);
            _backhoeLoaderComponents.Add(config.LeftStabilizerAxis);
            _backhoeLoaderComponents.Add(config.RightStabilizerAxis);
            _backhoeLoaderComponents.Add(config.LoaderBoomAxis);
            _backhoeLoaderComponents.Add(config.LoaderBucketAxis);

            _backhoeLoaderComponents.Add(config.ExcavatorBellcrank.axis);
            _backhoeLoaderComponents.Add(config.ExcavatorBellcrank.front);
            _backhoeLoaderComponents.Add(config.ExcavatorBellcrank.bucketAxis);
            _backhoeLoaderComponents.Add(config.ExcavatorBellcrank.bucketLink);

            _backhoeLoaderComponents.Add(config.ExcavatorBucketCylinder.axis);
            _backhoeLoaderComponents.Add(config.ExcavatorBucketCylinder.link);
            _backhoeLoaderComponents.Add(config.ExcavatorBucketCylinder.piston);

            _backhoeLoaderComponents.Add(config.ExcavatorStickCylinder.axis);
            _backhoeLoaderComponents.Add(config.ExcavatorStickCylinder.link);
            _backhoeLoaderComponents.Add(config.ExcavatorStickCylinder.piston);

            _backhoeLoaderComponents.Add(config.ExcavatorSwingCylinder.axis);
            _backhoeLoaderComponents.Add(config.ExcavatorSwingCylinder.link);
            _backhoeLoaderComponents.Add(config.ExcavatorSwingCylinder.piston);

            _backhoeLoaderComponents.Add(config.LoaderBoomBellcrank.axis);
            _backhoeLoaderComponents.Add(config.LoaderBoomBellcrank.bucketAxis);
            _backhoeLoaderComponents.Add(config.LoaderBoomBellcrank.bucketLink);
            _backhoeLoaderComponents.Add(config.LoaderBoomBellcrank.front);

            _backhoeLoaderComponents.Add(config.LoaderBoomCylinder.axis);
            _backhoeLoaderComponents.Add(config.LoaderBoomCylinder.link);
            _backhoeLoaderComponents.Add(config.LoaderBoomCylinder.piston);

            _backhoeLoaderComponents.Add(config.LoaderBucketCylinder.axis);
            _backhoeLoaderComponents.Add(config.LoaderBucketCylinder.link);
            _backhoeLoaderComponents.Add(config.LoaderBucketCylinder.piston);

            _backhoeLoaderComponents.Add(config.LoaderShovelBellcrank.axis);
            _backhoeLoaderComponents.Add(config.LoaderShovelBellcrank.bucketAxis);
            _backhoeLoaderComponents.Add(config.LoaderShovelBellcrank.bucketLink);
            _backhoeLoaderComponents.Add(config.LoaderShovelBellcrank.front);
        }

        public override void Play(int index)
        {
            var current = RecordData.Get(index);
            // Iterates over _length rather than the list count. With 36 written and 36 listed,
            // indices 0 through 35 are all set.
            for (var i = 0; i < _length; ++i)
            {
                _backhoeLoaderComponents[i].position = current.Transforms[i].Position;
                _backhoeLoaderComponents[i].eulerAngles = current.Transforms[i].Rotation;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            _length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            // Same read loop as the base LoadData, except that each frame is built with the count
            // so it knows how many transforms to read. The base's parameterless new T() receives
            // no count.
            LoadDefaultData(reader);
            // Frame indexes are read as ints until the -1 marker. Each index is followed by one
            // frame of _length transforms.
            for (var index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                var transformData = new ReplayMultipleTransformData(_length);
                transformData.Read(reader);
                RecordData.Add(index, transformData);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            _backhoeLoaderComponents.Clear();
            _backhoeLoaderComponents = null;
        }
    }
}
