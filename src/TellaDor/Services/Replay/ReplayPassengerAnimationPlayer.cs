using System.IO;
using TellaDor.Services.Passengers;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Plays the recorded animator state of a passenger, at the time since that state was recorded.
    /// </summary>
    public class ReplayPassengerAnimationPlayer : ReplayBasePlayer<ReplayPassengerAnimationData>
    {
        private PassengerAnimationController animationController;

        public override void InitPlayer()
        {
            animationController = GetComponent<PassengerAnimationController>();
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        /// <summary>
        /// A hash of 0 was recorded before the passenger's animators were ready; nothing is played
        /// for it.
        /// </summary>
        public override void Play(int index)
        {
            ReplayPassengerAnimationData data = RecordData.Get(index);
            if (data.fullPathHash == 0)
            {
                return;
            }
            animationController.PlayInFixedTime(data.fullPathHash, data.fixedTime);
        }

        public override void Pause()
        {
            animationController.SetEnable(false);
        }

        public override void Unpause()
        {
            animationController.SetEnable(true);
        }
    }
}
