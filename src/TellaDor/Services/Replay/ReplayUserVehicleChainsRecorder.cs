using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records whether the vehicle's snow chains are fitted, writing a frame when that changes.
    /// </summary>
    public class ReplayUserVehicleChainsRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// Set once in Init so HasToRecord has a value to compare against before the first
        /// DoRecord.
        /// </summary>
        private Chains chains;
        private ReplayBoolData data;

        public override RecorderID ID => RecorderID.PICKUP_CHAINS;

        protected override void Init()
        {
            chains = GetComponent<Chains>();
            data = CurrentStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            // Keeps the value just written, so the next frame is written only when the fitted
            // state differs from it.
            data = CurrentStatus();
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // FirstFrame forces a frame at the start even when nothing has changed, so playback
            // always has an initial state.
            return !data.Equals(CurrentStatus()) || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<Chains>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 15;
            MemoryReservationInKiloBytes = 1;
        }

        private ReplayBoolData CurrentStatus()
        {
            return new ReplayBoolData(chains.EnabledChains);
        }
    }
}
