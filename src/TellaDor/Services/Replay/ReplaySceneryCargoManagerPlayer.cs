/*
 * Replays cargo ratios of the scenery unload zones from frames of floats. The cargo manager is
 * available only after the terrain service raises OnServiceReady, which InitPlayer subscribes to.
 * Until then Play reads the frame but applies nothing, so earlier frames are skipped rather than
 * deferred.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay {
   public class ReplaySceneryCargoManagerPlayer : ReplayBasePlayer<ReplayMultipleFloatData> {
      [Inject]
      IDeformableTerrainsOperationsService deformableTerrainService;

      ISceneryCargoManager cargoManager;

      private bool _serviceReady = false;
      private int _length;

      public override void InitPlayer() {
         deformableTerrainService.OnServiceReady += OnServiceReady;
      }

      public override void LoadDefaultData(BinaryReader reader) {
         _length = reader.ReadInt16();
      }

      public override void LoadData(BinaryReader reader, int lastIndex) {
         LoadDefaultData(reader);

         for (int timestamp = reader.ReadInt32(); timestamp != -1; timestamp = reader.ReadInt32()) {
            ReplayMultipleFloatData data = new ReplayMultipleFloatData(_length);
            data.Read(reader);

            RecordData.Add(timestamp, data);
         }

         RecordData.FinishTimeline(lastIndex);
      }

      public override void Play(int index) {
         ReplayMultipleFloatData data = RecordData.Get(index);

         if (_serviceReady) {
            for (int i = 0; i < data.Status.Count; i++) {
               // Value i goes to the unload zone container at index i, so the manager's container
               // order must match the recording.
               cargoManager.GetUnloadZoneContainers[i].SetCargoRatioFromOthers(data.Status[i]);
            }
         }
      }

      private void OnServiceReady(IService service) {
         cargoManager = deformableTerrainService.GetCargoManager();
         _serviceReady = true;
      }
   }
}
