/*
 * Records the world pose of the object's first child as a ReplayTransformData. It writes on the
 * first frame and whenever ReplayUtils.HasMoved reports that the child moved, and the matching
 * player applies the pose back to that same child.
 */
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayCameraPivotRecorder : ReplayBaseRecorder
    {
        private GameObject child;
        private ReplayTransformData data;

        public override RecorderID ID => RecorderID.CAMERAPIVOT;

        protected override void Init()
        {
            data = new ReplayTransformData();
            child = transform.GetChild(0).gameObject;
        }

        protected override void WriteDefaultData() { }

        protected override void DoRecord()
        {
            data = new ReplayTransformData(child.transform);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return ReplayUtils.HasMoved(child.transform) || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<CameraPivotDescritor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // 2500 KB gives the stream an initial capacity of 2500000 bytes, while Rate keeps the
            // base value of 4.
            MemoryReservationInKiloBytes = 2500;
        }
    }
}
