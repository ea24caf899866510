using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Replays a GameObject's recorded active flag. The base LoadData reads one ReplayBoolData per
    /// stored index, there is no default data, and Play sets the object active or inactive from it.
    /// </summary>
    public class ReplayActiveStatusPlayer : ReplayBasePlayer<ReplayBoolData>
    {
        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            var current = RecordData.Get(index);
            gameObject.SetActive(current.Status);
        }
    }
}
