/*
 * Replays deformable-terrain edits by restoring the terrain's initial state and applying each
 * recorded frame's compressed vertex data in turn through the terrain operations service. Each
 * frame's edits build on the ones before, so RewindTo rebuilds state by replaying every frame from
 * 0. Play applies the current frame, and after an Unpause it first rebuilds the terrain with
 * RewindTo.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayDeformableTerrainPlayer : ReplayBasePlayer<ReplayMultipleDeformableTerrainData>
    {


        [Inject] private IDeformableTerrainsOperationsService _terrainService;

        class RecordPreviousHeightData
        {
            public RecordPreviousHeightData(int _index, int _x, int _z, float _prevHeight)
            {
                index = _index;
                x = _x;
                z = _z;
                prevHeight = _prevHeight;
            }
            public int index;
            public int x;
            public int z;
            public float prevHeight;
        }

        private int length;

        /// <summary>
        /// This holds the last frame applied. PlayTo skips a frame that Equals it, so repeated Play
        /// calls at one index do not re-apply the same edits.
        /// </summary>
        private ReplayMultipleDeformableTerrainData _lastData;
        private bool unPaused;
        private List<int> modifiedZoneIDs;

        public override void InitPlayer()
        {
            _lastData = new ReplayMultipleDeformableTerrainData();
            modifiedZoneIDs = new List<int>();
        }

        public override void Play(int index)
        {
            if (unPaused)
            {
                // Rebuilding from the initial terrain after an unpause brings the terrain in line
                // with the index before normal playback continues.
                RewindTo(index);
                unPaused = false;
            }
            PlayTo(index);
        }

        private void PlayTo(int index)
        {
            var data = RecordData.Get(index);

            // Is same frame? No need to apply again the same data
            if (data.Equals(_lastData)) return;

            _lastData = data;

            foreach (var terrainData in data.Tiles)
            {
                // Tiles with an empty vertex array carry no edit, such as an entry written on the
                // first frame before any modification, so they are skipped.
                if (terrainData.VertexesCompressed.Length != 0)
                {
                    // The first argument is always 0 here. Only the compressed vertices vary
                    // between calls.
                    _terrainService.ApplyReplayMessageDataToTerrain(0, terrainData.VertexesCompressed);
                }
            }
        }
        
        public override void RewindTo(int index)
        {
            // Each rewind restores the initial terrain and replays every frame below index. For
            // example, index 3 applies frames 0, 1 and 2, so the cost grows with how far into the
            // recording the target is.
            _terrainService.RestoreTerrainInitialStatus();
            for (var i = 0; i < index; i++)
            {
                PlayTo(i);
            }
        }

        public override void Unpause()
        {
            unPaused = true;
        }
        
        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                // Each entry is preceded by a 16-bit tile count, which sizes the container before
                // Read fills it.
                length = reader.ReadInt16();
                var unity = new ReplayMultipleDeformableTerrainData(length);
                unity.Read(reader);
                RecordData.Add(index, unity);
            }

            // The timeline is closed at lastIndex after the -1 sentinel ends the entry list.
            RecordData.FinishTimeline(lastIndex);

        }

        protected override void DoDestroy()
        {
            base.DoDestroy();
        }
    }
}
