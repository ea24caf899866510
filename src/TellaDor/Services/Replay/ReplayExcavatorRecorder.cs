/*
 * Records the excavator's seventeen moving parts by snapshotting their transforms into
 * ReplayMultipleTransformData and writing each snapshot to the replay stream. Init gathers the
 * transforms from ExcavatorDescriptor in the same order ReplayExcavatorPlayer uses, and
 * WriteDefaultData writes their count as a short header. HasToRecord asks for a frame on the first
 * frame or when ReplayUtils.AnyHasMoved reports movement in any of the parts. DoRecord then builds
 * a fresh snapshot and writes it.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayExcavatorRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// Part transforms in the order the player expects; the position in this list is the entry
        /// index in every frame.
        /// </summary>
        private List<Transform> _excavatorComponents = new List<Transform>();
        /// <summary>
        /// Latest snapshot; it is rebuilt on each DoRecord.
        /// </summary>
        private ReplayMultipleTransformData _data;

        public override RecorderID ID
        {
            get
            {
                return RecorderID.EXCAVATOR_TRANSFORMS;
            }
        }

        public override bool ShouldAddRecorder()
        {
            // The recorder is attached only to objects carrying an ExcavatorDescriptor, so Init
            // can read that descriptor.
            return ObjectUtil.IsNotNull(GetComponent<ExcavatorDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();

            // Rate 6 and a 500 KB memory reservation override the base defaults for this recorder.
            this.Rate = 6;
            this.MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData()
        {
            // Cast to short to match the player's ReadInt16. With 17 parts this writes 17.
            Writer.Write((short)_excavatorComponents.Count);
        }

        protected override void Init()
        {
            ExcavatorDescriptor excavatorDescriptor = GetComponent<ExcavatorDescriptor>();

            // Keep this order in sync with ReplayExcavatorPlayer.InitPlayer, because entries are
            // matched purely by index.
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

            _data = new ReplayMultipleTransformData(_excavatorComponents);
        }

        protected override void DoRecord()
        {
            // A new snapshot is taken on each call so the written frame reflects the transforms as
            // they are at that moment.
            _data = new ReplayMultipleTransformData(_excavatorComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // FirstFrame forces an initial frame even when nothing has moved, so playback has a
            // starting pose.
            return ReplayUtils.AnyHasMoved(_excavatorComponents) || FirstFrame;
        }

        protected override void Dispose()
        {
            // The null check lets Dispose run more than once without throwing.
            if (_excavatorComponents is not null)
            {
                _excavatorComponents.Clear();
                _excavatorComponents = null;
            }

            base.Dispose();
        }
    }
}
