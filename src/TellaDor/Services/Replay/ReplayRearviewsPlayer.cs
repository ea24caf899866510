using System.IO;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Replays the recorded mirror switches through the rearview service; the None entries between
    /// them change nothing.
    /// </summary>
    public class ReplayRearviewsPlayer : ReplayBasePlayer<ReplayEnumData>
    {
        [Inject]
        private IRearviewService rearviewService;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            // Only the four switch actions do anything. None and any other value fall through and
            // leave the mirrors as they are.
            switch ((ReplayRearviewsCommon.RearviewActions)RecordData.Get(index).Value)
            {
                case ReplayRearviewsCommon.RearviewActions.RightOn:
                    rearviewService.SwitchRightRearviews(true);
                    break;
                case ReplayRearviewsCommon.RearviewActions.RightOff:
                    rearviewService.SwitchRightRearviews(false);
                    break;
                case ReplayRearviewsCommon.RearviewActions.LeftOn:
                    rearviewService.SwitchLeftRearviews(true);
                    break;
                case ReplayRearviewsCommon.RearviewActions.LeftOff:
                    rearviewService.SwitchLeftRearviews(false);
                    break;
            }
        }
    }
}
