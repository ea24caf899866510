using TellaDor.Services.Passengers;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records which animator state a passenger is in, writing a frame when the state changes.
    /// </summary>
    public class ReplayPassengerAnimationRecorder : ReplayBaseRecorder
    {
        private PassengerAnimationController animationController;
        private ReplayPassengerAnimationData data;

        public override RecorderID ID => RecorderID.PASSENGER_ANIMATION;

        protected override void Init()
        {
            // ShouldAddRecorder only adds this recorder where the controller is on the same
            // object.
            animationController = GetComponent<PassengerAnimationController>();
            data = CurrentStatus();
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            data = CurrentStatus();
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // The value is compared with the last written one, or written anyway on the first
            // frame.
            return !data.Equals(CurrentStatus()) || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<PassengerAnimationController>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            // The recording rate is 8 here, higher than the 3 used by the passenger active, pieces
            // and type recorders.
            Rate = 8;
        }

        private ReplayPassengerAnimationData CurrentStatus()
        {
            // The full hash of the current state stands for the state. Any change of state,
            // including a return to an earlier one, differs from the last written value.
            return new ReplayPassengerAnimationData(animationController.GetFullHash());
        }
    }
}
