using System.IO;
using TellaDor.Services.Passengers;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Gives the passenger its recorded type; a handicapped passenger gets the handicapped
    /// animations, as when the passenger is set up.
    /// </summary>
    public class ReplayPassengerTypePlayer : ReplayBasePlayer<ReplayEnumData>
    {
        private PassengerDescriptor descriptor;
        private PassengerAnimationController animationController;

        public override void InitPlayer()
        {
            descriptor = GetComponent<PassengerDescriptor>();
            animationController = GetComponent<PassengerAnimationController>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            PassengerType type = (PassengerType)RecordData.Get(index).Value;
            // An unchanged type returns early, so SetHandicapped is not called again on every
            // frame.
            if (descriptor._passengerType == type)
            {
                return;
            }

            descriptor._passengerType = type;
            // Going back to another type does not undo the handicapped animations, and
            // SetHandicapped is skipped when there is no controller.
            if (type == PassengerType.Handicapped && ObjectUtil.IsNotNull(animationController))
            {
                animationController.SetHandicapped();
            }
        }
    }
}
