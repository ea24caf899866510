/*
 * Records deformable-terrain particle snapshots that the terrain service pushes through its
 * Replay_ParticlesModify event. The handler keeps only the latest snapshot and raises a flag.
 * HasToRecord reads that flag, and DoRecord writes the snapshot and clears the flag. Several
 * events between two recordings therefore produce a single entry holding the last snapshot.
 */
using TellaDor.Services.DeformableTerrains;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayDeformableTerrainParticlesnRecorder : ReplayBaseRecorder
    {
        /// <summary>
        /// The service is optional. Without it, ShouldAddRecorder returns false and Init skips the
        /// subscription.
        /// </summary>
        [InjectOptional] private IDeformableTerrainsOperationsService _deformableTerrainService;

        private ParticlesData _data;
        private bool _hasToRecord;

        public override RecorderID ID
        {
            get { return RecorderID.DEF_TERRAIN_PARTICLES; }
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void Init()
        {
            if (_deformableTerrainService != null)
            {
                _deformableTerrainService.Replay_ParticlesModify += OnDeformableTerrainParticlesModified;
            }

            _data = new ParticlesData();
            // Empty arrays let a first-frame write succeed with both counts at zero before any
            // event has arrived.
            _data.positionCorrector = new TransformDataCompressor.PositionTransformDataCorrector[0];
            _data.transformsData = new TransformDataCompressor.CompressedTransformsData[0];
        }

        protected override void DoRecord()
        {
            // The current snapshot is wrapped and written. The flag is then cleared, so nothing is
            // written again until the next event.
            new ReplayDeformableTerrainParticlesData(_data).Write(Writer);
            _hasToRecord = false;
        }

        protected override bool HasToRecord()
        {
            return _hasToRecord || FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            // Both the injected service and a ReplayServicesDescriptor on this object are
            // required.
            return _deformableTerrainService != null && ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            Rate = 2;
        }

        protected override void Dispose()
        {
            if (_deformableTerrainService != null)
            {
                // Unsubscribing here stops the service from calling this recorder after disposal.
                _deformableTerrainService.Replay_ParticlesModify -= OnDeformableTerrainParticlesModified;
            }
        }

        private void OnDeformableTerrainParticlesModified(object sender, ParticlesData data)
        {
            _data = data;
            _hasToRecord = true;
        }
    }
}
