/*
 * Records whether the GameObject is active in the hierarchy, writing a ReplayBoolData on the first
 * frame and whenever the value differs from the last one written.
 */
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayActiveStatusRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// Holds the last state written, first set in Init, which HasToRecord compares the live
        /// state against.
        /// </summary>
        private ReplayBoolData data;

        public override RecorderID ID => RecorderID.ACTIVE_STATUS;

        protected override void Init()
        {
            data = GetCurrentStatus();
        }

        public override bool ShouldAddRecorder()
        {
            var multiTag = GetComponent<MultiTag>();
            // The recorder is added when the object's MultiTag carries Tags.ReplayActiveStatus or
            // when its name contains "_TM". Either condition alone is enough.
            var shouldRecord = multiTag != null && multiTag.ContainsTag(Tags.ReplayActiveStatus);
            var transitionManager = gameObject.name.Contains("_TM");
            return shouldRecord || transitionManager;
        }

        protected override void DoRecord()
        {
            data = GetCurrentStatus();
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return data.Equals(GetCurrentStatus()) == false || FirstFrame;
        }

        protected override void WriteDefaultData()
        {
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 3;
        }

        private ReplayBoolData GetCurrentStatus()
        {
            return new ReplayBoolData(gameObject.activeInHierarchy);
        }
    }
}
