/*
 * Records deformable-terrain edits reported by the service's TileModifiedTerrain event. The
 * handler keeps at most one pending ReplayDeformableTerrainData in _currentStatus and overwrites
 * its vertices on each later event. DoRecord writes the pending list as a
 * ReplayMultipleDeformableTerrainData and then empties it. Each entry therefore holds the most
 * recent edit since the previous recording, or no tiles at all when it was written only because
 * this is the first frame.
 */
using System.Collections.Generic;
using TellaDor.Services.DeformableTerrains;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayDeformableTerrainRecorder : ReplayBaseRecorder
    {

        [InjectOptional] private IDeformableTerrainsOperationsService _deformableMeshesOperationsService;

        /// <summary>
        /// This list holds zero or one pending tile entry. The handler adds the entry, and DoRecord
        /// empties the list after each write.
        /// </summary>
        private List<ReplayDeformableTerrainData> _currentStatus = new List<ReplayDeformableTerrainData>();

        private ReplayDeformableTerrainData _data;
        private ReplayDeformableTerrainData _currentData;
        private bool _hasToRecord;

        public override RecorderID ID
        {
            get { return RecorderID.DEFORMABLEMESH; }
        }

        protected override void WriteDefaultData()
        {
        }
        
        protected override void Init()
        {
            if (_deformableMeshesOperationsService != null)
            {
                _deformableMeshesOperationsService.TileModifiedTerrain += DeformableMeshesOperationsServiceOnTileModified;
            }
        }

        protected override void DoRecord()
        {
            new ReplayMultipleDeformableTerrainData(_currentStatus).Write(Writer);
            _hasToRecord = false;
            // Clearing after the write means the next event starts a fresh entry instead of
            // changing the one already serialized.
            _currentStatus.Clear();
        }

        protected override bool HasToRecord()
        {
            return _hasToRecord || FirstFrame;
        }
        
        public override bool ShouldAddRecorder()
        {
            return _deformableMeshesOperationsService != null && ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            Rate = 2;
        }

        protected override void Dispose()
        {
            if (_deformableMeshesOperationsService != null)
            {
                // The handler is unsubscribed before the list is cleared and set to null, so a
                // later event cannot reach a null list.
                _deformableMeshesOperationsService.TileModifiedTerrain -= DeformableMeshesOperationsServiceOnTileModified;
            }

            if (_currentStatus != null)
            {
                _currentStatus.Clear();
            }

            _currentStatus = null;
        }

        private void DeformableMeshesOperationsServiceOnTileModified(object sender, DeformableTerrainService.TileModifiedEventArgs args)
        {
            ReplayDeformableTerrainData data = null;
            // Only index 0 is ever used. A second event before the next record replaces the first
            // event's vertices instead of adding another tile.
            if (_currentStatus.Count > 0)
            {
                data = _currentStatus[0];
            }

            if (data != null)
            {
                data.VertexesCompressed = args.VertexesCompressed;
            }
            else
            {
                _currentStatus.Add(new ReplayDeformableTerrainData(args.VertexesCompressed));
            }
            _hasToRecord = true;
        }
    }
}
