/*
 * Replays a passenger piece's recorded visibility: each played frame switches the piece's game
 * object on or off from the recorded boolean, with no setup or default data read.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Shows or hides a passenger piece as recorded.
    /// </summary>
    public class ReplayPassengerPiecesPlayer : ReplayBasePlayer<ReplayBoolData>
    {
        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void Play(int index)
        {
            // Deactivating the object also hides all of its children.
            gameObject.SetActive(RecordData.Get(index).Status);
        }
    }
}
