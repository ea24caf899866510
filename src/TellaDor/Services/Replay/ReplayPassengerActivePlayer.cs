using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Puts a passenger's body in or out of the scene as recorded.
    /// </summary>
    public class ReplayPassengerActivePlayer : ReplayBasePlayer<ReplayBoolData>
    {
        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            gameObject.SetActive(RecordData.Get(index).Status);
        }
    }
}
