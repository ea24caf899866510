using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the position and rotation of the vehicle's ramp whenever it moves.
    /// </summary>
    public class ReplayRampRecorder : ReplayBaseRecorder
    {
        private Transform ramp;
        private ReplayTransformData data;

        public override RecorderID ID => RecorderID.RAMP;

        protected override void Init()
        {
            // The descriptor must be on this object, which ShouldAddRecorder checks.
            ramp = GetComponent<RampDescriptor>().ramp;
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // A fresh snapshot of the ramp transform is taken at write time.
            data = new ReplayTransformData(ramp);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // A frame is written only when the ramp transform has moved, plus once on the first
            // frame.
            return ramp.HasMoved() || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<RampDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // The recording rate is 8 here.
            Rate = 8;
        }
    }
}
