using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Vehicles;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records whether the police lights are blinking and which side is lit, writing a frame when
    /// either changes.
    /// </summary>
    public class ReplayPoliceLightsRecorder : ReplayBaseRecorder
    {
        private PoliceLightHandler handler;
        private ReplayMultipleBoolData data;
        private ReplayMultipleBoolData currentData;

        public override RecorderID ID => RecorderID.POLICE_LIGHTS;

        protected override void Init()
        {
            handler = GetComponent<PoliceLightHandler>();
            data = CurrentStatus();
            // Both start equal, so only FirstFrame forces the first write.
            currentData = data;
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // DoRecord writes the state HasToRecord just read, so it relies on HasToRecord running
            // first.
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            return !data.Equals(currentData) || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<PoliceLightHandler>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // The recording rate is 8 here.
            Rate = 8;
        }

        private ReplayMultipleBoolData CurrentStatus()
        {
            // Blinking comes first and the left light second, the order the player reads them in.
            return new ReplayMultipleBoolData(new List<bool> { handler._blinking, handler.leftLightOn });
        }
    }
}
