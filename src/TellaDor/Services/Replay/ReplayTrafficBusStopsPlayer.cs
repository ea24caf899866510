/*
 * This player reads no header data, and Play fetches the frame at an index but applies nothing
 * from it.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay {
   public class ReplayTrafficBusStopsPlayer : ReplayBasePlayer<ReplayEnumData> {
      public override void InitPlayer() {
      }
      public override void LoadDefaultData(BinaryReader reader) {
      }

      public override void Play(int index) {
         var data = RecordData.Get(index);
      }
   }
}
