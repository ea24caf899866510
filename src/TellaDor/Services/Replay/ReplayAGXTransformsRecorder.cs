/*
 * Records the world pose of every transform listed on the AGXMultipleTransformsDescriptor, writing
 * a frame whenever any of them moves and always on the first frame. The default data is the
 * transform count as a short, which the matching player reads to size each frame. Each frame is
 * one ReplayMultipleTransformData snapshot taken in list order.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayAGXTransformsRecorder : ReplayBaseRecorder
    {
        private List<Transform> _palletLoads = new List<Transform>();

        private ReplayMultipleTransformData _data;

        public override RecorderID ID => RecorderID.AGXTRANSFORMS;

        protected override void WriteDefaultData()
        {
            Writer.Write((short)_palletLoads.Count);
        }

        protected override void Init()
        {
            var config = GetComponent<AGXMultipleTransformsDescriptor>();
            var transformRecorder = GetComponent<ReplayTransformRecorder>();

            // Removes any ReplayTransformRecorder on the same GameObject before the list is built.
            // Unity carries out the Destroy at the end of the frame.
            if (ObjectUtil.IsNotNull(transformRecorder))
            {
                Destroy(transformRecorder);
            }

            for (var i = 0; i < config.Transforms.Count; i++)
            {
                _palletLoads.Add(config.Transforms[i]);
            }

            _data = new ReplayMultipleTransformData(_palletLoads);
        }

        protected override void DoRecord()
        {
            _data = new ReplayMultipleTransformData(_palletLoads);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return ReplayUtils.AnyHasMoved(_palletLoads) || base.FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<AGXMultipleTransformsDescriptor>());
        }

        protected override void Dispose()
        {
            base.Dispose();
            if (_palletLoads != null)
            {
                _palletLoads.Clear();
                _palletLoads = null;
            }
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // With 500 KB, InitWriter starts the stream with an initial capacity of 500 * 1000 =
            // 500000 bytes.
            MemoryReservationInKiloBytes = 500;
        }
    }
}
