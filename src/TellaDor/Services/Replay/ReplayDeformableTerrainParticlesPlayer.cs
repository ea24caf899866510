/*
 * Replays deformable-terrain particle snapshots by passing recorded ParticlesData to the terrain
 * operations service. LoadData fills the timeline from the stream. Play then advances with
 * PlayToFuture, which only looks up new data once playback reaches nextIndexToCheck. After an
 * Unpause, or on RewindTo, the player applies exact frames with PlayTo to resynchronize. Pause and
 * Unpause also pause or resume the service's particles.
 */
using System.IO;
using TellaDor.Services.DeformableTerrains;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayDeformableTerrainParticlesPlayer : ReplayBasePlayer<ReplayDeformableTerrainParticlesData>
    {
        [Inject] private IDeformableTerrainsOperationsService deformableTerrainService;


        private class RecordPreviousHeightData
        {
            public int index;
            public int x;
            public int z;
            public float prevHeight;

            public RecordPreviousHeightData(int _index, int _x, int _z, float _prevHeight)
            {
                index = _index;
                x = _x;
                z = _z;
                prevHeight = _prevHeight;
            }
        }

        /// <summary>
        /// This holds the index reported by GetNextValid. PlayToFuture skips lookups while the
        /// requested index is below it.
        /// </summary>
        private int nextIndexToCheck;
        private ReplayDeformableTerrainParticlesData data;
        /// <summary>
        /// Set by Unpause so that the next Play first applies the exact frame before resuming
        /// forward playback.
        /// </summary>
        private bool unPaused;


        public override void InitPlayer()
        {
            data = new ReplayDeformableTerrainParticlesData();
        }

        public override void Play(int index)
        {
            if (unPaused)
            {
                // PlayTo applies the frame at index and sets nextIndexToCheck to index, so the
                // PlayToFuture call below is guaranteed to query the timeline.
                PlayTo(index);
                unPaused = false;
            }
            PlayToFuture(index);
        }

        public override void Pause()
        {
            deformableTerrainService.ParticlesPause(true);
        }

        private void PlayToFuture(int index)
        {
            if (index >= nextIndexToCheck)
            {
                // GetNextValid also outputs the next index to check. When that output is -1, the
                // data is not applied, and since every index is at least -1, every later Play
                // queries again.
                data = RecordData.GetNextValid(index, out nextIndexToCheck);
                if (nextIndexToCheck != -1)
                {
                    deformableTerrainService.ApplyReplayMessageDataToParticles(data.Data);
                }
            }
        }
        

        private void PlayTo(int index)
        {
            data = RecordData.Get(index);
            deformableTerrainService.ApplyReplayMessageDataToParticles(data.Data);
            // Resetting the threshold to the current index forces the next PlayToFuture to look up
            // data.
            nextIndexToCheck = index;
        }

        public override void RewindTo(int index)
        {
            // The player replays up to 110 frames before the target, starting no lower than 0. For
            // example, index 50 replays frames 0 to 49, and index 300 replays frames 190 to 299.
            for (var i = index - 110 < 0 ? 0 : index - 110; i < index; i++)
            {
                PlayTo(i);
            }
            // The service's particle data is reset after the lead-in frames and before the target
            // frame is applied.
            deformableTerrainService.ResetParticlesData();

            PlayTo(index);
            PlayToFuture(index);
            // Rewinding always leaves particles running, whatever the pause state was before.
            deformableTerrainService.ParticlesPause(false);
        }

        public override void Unpause()
        {
            unPaused = true;
            deformableTerrainService.ParticlesPause(false);
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            // Entries arrive as a 32-bit frame index followed by one snapshot. An index of -1
            // marks the end of the list.
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                var unity = new ReplayDeformableTerrainParticlesData();
                unity.Read(reader);
                RecordData.Add(index, unity);
            }

            // The timeline is closed at lastIndex once every entry has been added.
            RecordData.FinishTimeline(lastIndex);

        }

        protected override void DoDestroy()
        {
            base.DoDestroy();
        }
    }
}
