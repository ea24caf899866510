/*
 * Records the poses of a backhoe loader's 36 moving parts, taken from its BackhoeLoaderDescriptor,
 * into one ReplayMultipleTransformData per frame. WriteDefaultData puts the part count into the
 * stream as a short right after the recorder ID. Each recorded frame adds the index written by
 * Record, followed by the snapshot. A frame is written only when ReplayUtils.AnyHasMoved reports
 * movement in the list, and the recorder is added only to objects that carry a
 * BackhoeLoaderDescriptor.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayBackhoeLoaderRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// ReplayBackhoeLoaderPlayer reads this order back by position, and its InitPlayer adds the
        /// same descriptor members in the same sequence. Adding, removing or reordering a part has
        /// to be done in both.
        /// </summary>
        private List<Transform> _backhoeLoaderComponents = new List<Transform>();

        private ReplayMultipleTransformData _data;
        private ReplayMultipleTransformData _lastCompared;

        public override RecorderID ID => RecorderID.BACKHOE_TRANSFORMS;

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<BackhoeLoaderDescriptor>());
        }

        protected override void WriteDefaultData()
        {
            // The cast to short matches the player's ReadInt16, and with the list built in Init it
            // writes 36. InitRecorder runs Init before WriteDefaultData, so the list is complete
            // here.
            Writer.Write((short)_backhoeLoaderComponents.Count);
        }

        protected override void Init()
        {
            var config = GetComponent<BackhoeLoaderDescriptor>();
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

            _data = new ReplayMultipleTransformData(_backhoeLoaderComponents);
            _lastCompared = new ReplayMultipleTransformData(_backhoeLoaderComponents);
        }

        protected override void DoRecord()
        {
            // A fresh snapshot is built each time, so the frame holds the poses at this moment.
            // Record has already written the frame index ahead of it.
            _data = new ReplayMultipleTransformData(_backhoeLoaderComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return ReplayUtils.AnyHasMoved(_backhoeLoaderComponents);
        }

        protected override void Dispose()
        {
            // The null check makes a second call harmless, since the list is set to null after
            // clearing.
            if (_backhoeLoaderComponents != null)
            {
                _backhoeLoaderComponents.Clear();
                _backhoeLoaderComponents = null;
            }
            base.Dispose();
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Rate is 6 against the base default of 4. The 500 KB reservation gives the stream an
            // initial capacity of 500000 bytes in InitWriter.
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }
    }
}
