/*
 * Records the dumper's articulated parts as one transform snapshot per change. The parts are the
 * dump axis, the telescopic cylinder's axis and link, and each piston. The header holds the part
 * count. Each entry is a ReplayMultipleTransformData of every part in list order, which the dumper
 * player relies on when it rebuilds the same list.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayDumperRecorder : ReplayBaseRecorder
    {
        List<Transform> _dumperComponents = new List<Transform>();
        ReplayMultipleTransformData _data;

        public override RecorderID ID
        {
            get { return RecorderID.DUMPER_TRANSFORMS; }
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<DumperDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 6;
            MemoryReservationInKiloBytes = 500;
        }

        protected override void WriteDefaultData()
        {
            // This count is what the player uses as the size of every entry.
            Writer.Write((short) _dumperComponents.Count);
        }

        protected override void Init()
        {
            var dumperEquipment = GetComponent<DumperDescriptor>();
            
            // The list order defines the recorded format and must match the dumper player's
            // InitPlayer.
            _dumperComponents.Add(dumperEquipment.dumpAxis);
            
            _dumperComponents.Add(dumperEquipment.telescopicCylinder.axis);
            _dumperComponents.Add(dumperEquipment.telescopicCylinder.link);

            for (int i = 0; i < dumperEquipment.telescopicCylinder.pistons.Length; i++)
            {
                _dumperComponents.Add(dumperEquipment.telescopicCylinder.pistons[i].t);
            }

            _data = new ReplayMultipleTransformData(_dumperComponents);
        }

        protected override void DoRecord()
        {
            _data = new ReplayMultipleTransformData(_dumperComponents);
            _data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // This returns true only when AnyHasMoved reports movement. There is no first-frame
            // term, so the first entry appears only once some part has moved.
            return ReplayUtils.AnyHasMoved(_dumperComponents);
        }

        protected override void Dispose()
        {
            if (_dumperComponents != null)
            {
                _dumperComponents.Clear();
                _dumperComponents = null;
            }
            base.Dispose();
        }
    }
}
