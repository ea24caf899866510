/*
 * Replays the default snow thickness by casting each recorded short back to a ThicknessSnowMode.
 * The mode is applied through the deformable surface environment only when it differs from the
 * current one. No header is read, matching the recorder, which writes none.
 */
using System.IO;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay {
   public class ReplaySnowPlowPlayer : ReplayBasePlayer<ReplayEnumData> {
      [Inject]
      IEnvironmentComponents _envComponents;

      public override void InitPlayer() {
      }

      public override void Play(int index) {
         if (ObjectUtil.IsNull(_envComponents.DeformableSurfaceEnvironment)) {
            return;
         }

         ThicknessSnowMode newValue = (ThicknessSnowMode)RecordData.Get(index).Value;

         if (_envComponents.DeformableSurfaceEnvironment.ThicknessSnowDefault == newValue) {
            return;
         }

         // Snow0 turns the snow off; every other mode turns it on.
         bool enabled = newValue != ThicknessSnowMode.Snow0;

         _envComponents.DeformableSurfaceEnvironment.OnThicknessSnow(enabled, newValue);
      }

      public override void LoadDefaultData(BinaryReader reader) {
      }
   }
}
