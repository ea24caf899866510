/*
 * Records the cargo ratio of each scenery unload zone. The terrain service is injected optionally,
 * and ShouldAddRecorder requires it to be present. Nothing is recorded until the service raises
 * OnServiceReady. Its handler fetches the cargo manager, snapshots every zone's ratio into a
 * reusable list, marks the recorder ready and writes the zone count. After that, a frame is
 * written on the first frame or whenever the manager reports a zone change.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay {
   public class ReplaySceneryCargoManagerRecorder : ReplayBaseRecorder {
      [InjectOptional]
      IDeformableTerrainsOperationsService deformableTerrainService;

      ISceneryCargoManager cargoManager;

      List<float> sceneryCargos;

      ReplayMultipleFloatData _data;

      bool _serviceReady = false;

      public override RecorderID ID {
         get { return RecorderID.SCENERY_CARGO; }
      }

      public override bool ShouldAddRecorder() {
         return deformableTerrainService != null && ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
      }

      protected override void Init() {
         deformableTerrainService.OnServiceReady += OnServiceReady;
      }

      protected override void DoRecord() {
         if (!_serviceReady) {
            return;
         }

         // The list is refreshed in place. Its length is fixed by the snapshot taken in
         // OnServiceReady.
         for (int i = 0; i < sceneryCargos.Count; i++) {
            sceneryCargos[i] = cargoManager.GetUnloadZoneContainers[i].GetCargoRatio;
         }

         _data = new ReplayMultipleFloatData(sceneryCargos);
         _data.Write(Writer);
      }

      protected override bool HasToRecord() {
         return _serviceReady && (cargoManager.HasAnyZoneChange || FirstFrame);
      }

      protected override void WriteDefaultData() {
         // Before the service is ready the list is null, so nothing is written here.
         // OnServiceReady writes the count itself once the list exists.
         if (_serviceReady) {
            Writer.Write((short)sceneryCargos.Count);
         }
      }

      private void OnServiceReady(IService service) {
         cargoManager = deformableTerrainService.GetCargoManager();

         sceneryCargos = new List<float>();
         for (int i = 0; i < cargoManager.GetUnloadZoneContainers.Count; i++) {
            sceneryCargos.Add(cargoManager.GetUnloadZoneContainers[i].GetCargoRatio);
         }

         _serviceReady = true;

         WriteDefaultData();
      }

      protected override void Dispose() {
         if (sceneryCargos != null) {
            sceneryCargos.Clear();
            sceneryCargos = null;
         }

         base.Dispose();
      }
   }
}
