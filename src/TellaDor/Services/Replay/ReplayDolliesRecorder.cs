/*
 * Records the world position and rotation of each dolly transform listed by this object's
 * DollyDescriptor. The transform count is written once in the header. After that, a full snapshot
 * of every transform is written on the first frame and whenever any of them has moved. The player
 * reads the header count and applies the snapshots in the same list order.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayDolliesRecorder : ReplayBaseRecorder
    {
        List<Transform> dollies = new List<Transform>();
        ReplayMultipleTransformData _data;

        public override RecorderID ID
        {
            get { return RecorderID.DOLLY_TRANSFORMS; }
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<DollyDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // Rate and the memory reservation are set after the base defaults so that they replace
            // them.
            Rate = 7;
            MemoryReservationInKiloBytes = 6000;
        }

        protected override void WriteDefaultData()
        {
            // The player reads this count to size every later entry, so it must equal the number
            // of transforms written per snapshot.
            Writer.Write((short)dollies.Count);
        }

        protected override void Init()
        {
            foreach (var wheel in GetComponent<DollyDescriptor>().Dollies)
            {
                dollies.Add(wheel);
            }
            _data = new ReplayMultipleTransformData(dollies);
        }

        protected override void DoRecord()
        {
            // A fresh snapshot is taken from the live transforms at each write.
            _data = new ReplayMultipleTransformData(dollies);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // The first-frame term guarantees a starting snapshot even if nothing moves.
            return ReplayUtils.AnyHasMoved(dollies) || FirstFrame;
        }

        protected override void Dispose()
        {
            if (dollies != null)
            {
                dollies.Clear();
                dollies = null;
            }

            base.Dispose();
        }
    }
}
