using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the local rotation of a motorbike's handlebar whenever it turns.
    /// </summary>
    public class ReplayUserVehicleMotorBikeRecorder : ReplayBaseRecorder
    {
        private Transform handlebar;
        private ReplayRotationData data;

        public override RecorderID ID => RecorderID.USERVEHICLE_HANDLEBAR;

        protected override void Init()
        {
            handlebar = GetComponent<HandlebarDescriptor>().handlebar;
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // A fresh value is built from the handlebar at the moment of writing.
            data = new ReplayRotationData(handlebar);
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // FirstFrame forces an initial frame even when the handlebar has not moved.
            return handlebar.HasMoved() || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<HandlebarDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 8;
        }
    }
}
