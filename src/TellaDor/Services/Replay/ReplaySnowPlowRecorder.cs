/*
 * Records the default snow thickness of the deformable surface environment as a short. Each
 * environment event snapshots the current thickness, and a frame is written only when that
 * snapshot differs from the last one written. The recorder is added only when the configuration
 * flag for deformable surfaces exists and is true, and the object has a ReplayServicesDescriptor.
 */
using TellaDor.Configuration;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay {
   public class ReplaySnowPlowRecorder : ReplayBaseRecorder {
      [Inject]
      IEnvironmentComponents _envComponents;

      [Inject]
      IConfiguration _configuration;

      private IDeformableSurfaceEnvironment _deformableSurfaceEnvironment;

      private float _defaultThickness;

      private ReplayEnumData data;
      private ReplayEnumData currentData;

      public override RecorderID ID {
         get { return RecorderID.SNOWPLOW; }
      }

      protected override void WriteDefaultData() {
      }

      protected override void Init() {
         _deformableSurfaceEnvironment = _envComponents.DeformableSurfaceEnvironment;

         _deformableSurfaceEnvironment.OnEnvEvent += OnEnvEvent;
      }

      protected override void Dispose() {
         _deformableSurfaceEnvironment.OnEnvEvent -= OnEnvEvent;
      }

      private void OnEnvEvent(IEnvironmentEvent environmentEvent, bool isEnabled) {
         data = new ReplayEnumData((short)_deformableSurfaceEnvironment.ThicknessSnowDefault);
      }

      protected override void DoRecord() {
         currentData = data;
         data.Write(Writer);
      }

      protected override bool HasToRecord() {
         // Nothing is written before the first event. An event that leaves the thickness unchanged
         // builds data with an equal value, and that data is skipped.
         return data != null && (currentData == null || !currentData.Value.Equals(data.Value));
      }

      public override bool ShouldAddRecorder() {
         bool has_deformable = false;
         return _configuration.TryGetValue("Product_Has_DeformableSurface", out has_deformable) &&
            has_deformable && ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
      }
   }
}
