/*
 * Turns particles that settle on the terrain back into terrain height. The constructor subscribes
 * OnParticleContactEvent to the terrain. For each contact inside a distance band,
 * MergeParticleVolume takes up to mergeSpeed × deltaTime of volume from a slow particle, killing
 * or shrinking it. It then reshapes a copy of the Gaussian kernel so that neighbours higher than
 * the target do not receive volume, and spreads the volume over the grid through AddVolume.
 * AddVolume turns volume into a height offset and, when compaction is enabled, feeds the resulting
 * height into a void-ratio operation. The operation objects and request structs are fields reused
 * on every call.
 */
using Obi;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public class ParticleMerger
    {
        DeformableTerrain _terrain;
        DeformableTerrain.SizeDataStruct _terrainSizeData;
        IParticleManager _particleManager;

        /// <summary>
        /// The default kernel is never changed after construction. The modified kernel is rewritten
        /// on each merge from the default one.
        /// </summary>
        float[,] _defaultGaussianKernel;
        float[,] _modifiedGaussianKernel;
        int _kernelSize;

        /// <summary>
        /// The delegate is cached once so that each blurred application does not build a new one.
        /// </summary>
        System.Action<int, int, float> _addVolumeAction;
            /// <summary>
            /// Reused for every AddVolume call. Only the coordinates, value and normalized flag are
            /// overwritten, so the status fields keep their constructor values.
            /// </summary>
            ITerrainSetOperation heightOffsetOp = new DeformableTerrain.SetHeightOffsetOperation();
            TerrainSetOperationData operationData = new TerrainSetOperationData(0, 0, 0, false, DeformableTerrain.SampleStatus.None, false);
            ITerrainSetOperation compactionOperation = new DeformableTerrain.SetVoidRatioOperation();
            TerrainSetOperationData compactionOpData = new TerrainSetOperationData(0, 0, 0, false, DeformableTerrain.SampleStatus.None, false);

        /// <summary>
        /// The reciprocal of one sample's area, so volume times this value gives height. For
        /// example, a 0.5 × 0.5 sample gives 4, and volume 0.1 becomes height 0.4.
        /// </summary>
        float volToHeightPrecalc;

        public ParticleMerger(DeformableTerrain terrain, IParticleManager particleManager)
        {
            _terrain = terrain;
            _terrainSizeData = _terrain.SizeData;

            _particleManager = particleManager;
            volToHeightPrecalc = 1f / (_terrainSizeData.SampleSizeX * _terrainSizeData.SampleSizeZ);

            _addVolumeAction = AddVolume;

            _defaultGaussianKernel = MathUtils.CreateGaussianKernel(5);
            _modifiedGaussianKernel = MathUtils.CreateGaussianKernel(5);
            _kernelSize = _defaultGaussianKernel.GetLength(0);

            _terrain.OnParticleContact += OnParticleContactEvent;
        }

        public void OnParticleContactEvent(IParticleManager _particleMgr, Manager.ContactData[] contactData, int[] contactIndices, int start, int end)
        {
            if(!_terrain.enableMerge)
            {
                return;
            }
            float deltaTime = Time.deltaTime;

            // The end index is inclusive.
            for (int i = start; i <= end; i++)
            {
                // invert the contacts to only account for those particles that have negative distance: i.e. inside the terrain.
                Manager.ContactData contact = contactData[contactIndices[i]];
                // Only contacts with distance in [-ParticleRadius, 0.005] are kept. With radius
                // 0.1, a distance of -0.15 or 0.01 is skipped.
                if (contact.distance > 0.005 || contact.distance < -_terrainSizeData.ParticleRadius)
                {
                    continue;
                }

                int index = contactIndices[i];
                MergeParticleVolume(index, _terrain.mergeSpeed * deltaTime);
            }
        }

        /// <summary>
        /// Applies the ParticleDiameter value at the given position with the default kernel. It
        /// skips the velocity, blocked-sample and height checks that real merges go through.
        /// </summary>
        public void MergeParticleTest(int xSample, int zSample, float xPos, float zPos)
        {
            MathUtils.ApplyBlurredValueToGrid(_terrainSizeData.ParticleDiameter, _defaultGaussianKernel, _kernelSize, _addVolumeAction, xSample, zSample, xPos, zPos);
        }

        void MergeParticleVolume(int solverIndex, float volumeToMerge)
        {
            if (_particleManager.IsParticleDead(solverIndex))
            {
                return;
            }
            Vector3 particleVelocity = _particleManager.GetParticleVelocity(solverIndex);
            // Compares the squared speed with mergeThreshold, so the threshold is in squared
            // units. A threshold of 0.25 allows speeds up to 0.5.
            if (Vector3.Dot(particleVelocity, particleVelocity) > _terrain.mergeThreshold)
            {
                return;
            }

            Vector3 particlePosition = _particleManager.GetParticlePosition(solverIndex);
            int xSample;
            int zSample;
            float xBlend;
            float zBlend;
            _terrain.GetSampleFromPosition(particlePosition.x, particlePosition.z, out xSample, out zSample, out xBlend, out zBlend);
            // Blocked samples never receive merged volume, and the particle is left untouched.
            if (_terrain.GetSampleStatus(xSample, zSample, DeformableTerrain.SampleStatus.Blocked))
            {
                return;
            }

            float particleVolume = _particleManager.GetParticleVolume(solverIndex);
            float particleRadius = _particleManager.GetParticleRadius(solverIndex);
            // The merged amount is capped at the particle's whole volume, and in that case the
            // particle is killed.
            if (volumeToMerge >= particleVolume)
            {
                _particleManager.KillParticle(solverIndex);
                volumeToMerge = particleVolume;
            }
            else
            {
                // The radius scales linearly with the remaining volume fraction and is floored at
                // mergeMinParticleRadius. For example, volume 1 and merge 0.25 multiply the radius
                // by 0.75.
                particleRadius *= (1f - volumeToMerge / particleVolume);
                particleRadius = Mathf.Max(_terrain.mergeMinParticleRadius, particleRadius);
                _particleManager.SetParticleRadius(solverIndex, particleRadius);
                _particleManager.SetParticleVolume(solverIndex, particleVolume - volumeToMerge);
            }

            UpdateModifiedGaussianKernel(xSample, zSample, volumeToMerge);
            MathUtils.ApplyBlurredValueToGrid(volumeToMerge, _modifiedGaussianKernel, _kernelSize, _addVolumeAction, xSample, zSample, xBlend, zBlend);
        }

        /// <summary>
        /// A neighbour taller than the target's height plus the growth gets weight 0, and its
        /// default weight is added to the centre entry so the total weight is unchanged. The outer
        /// ring of the kernel is never written and keeps the values it was created with. For a side
        /// of 5, the half value is 1, offsets run from -1 to 1, and the centre is index 2.
        /// </summary>
        void UpdateModifiedGaussianKernel(int xSample, int zSample, float heightToGrow)
        {
            int kernelSide = _modifiedGaussianKernel.GetLength(0);
            int haflKernelSide = (kernelSide - 2) / 2;
            float heightThreshold = _terrain.GetHeight(xSample, zSample);
            float adjust = 0f;
            // first loop does not set on edges!
            for (int i = 1; i < kernelSide - 1; i++)
            {
                for (int j = 1; j < kernelSide - 1; j++)
                {
                    int deltaX = i - haflKernelSide - 1;
                    int deltaZ = j - haflKernelSide - 1;
                    int xSampleToContriubte = xSample + deltaX;
                    int zSampleToContribute = zSample + deltaZ;
                    float height = _terrain.GetHeight(xSampleToContriubte, zSampleToContribute);
                    float kernelValue = _defaultGaussianKernel[i, j];
                    if (heightThreshold + heightToGrow < height)
                    {
                        adjust += kernelValue;
                        _modifiedGaussianKernel[i, j] = 0f;
                    }
                    else
                    {
                        _modifiedGaussianKernel[i, j] = kernelValue;
                    }
                }
            }

            _modifiedGaussianKernel[haflKernelSide + 1, haflKernelSide + 1] += adjust;
        }

        void AddVolume(int x, int z, float volume)
        {
            float heightAdd = volume * volToHeightPrecalc;
            operationData.sampleX = x;
            operationData.sampleZ = z;
            operationData.normalized = false;
            operationData.value = heightAdd;
            // The height returned by the offset operation becomes the input value of the
            // compaction operation below.
            float height = _terrain.ExecuteSetOperation(ref heightOffsetOp, ref operationData);

            if (_terrain.enableCompaction)
            {
                compactionOpData.sampleX = x;
                compactionOpData.sampleZ = z;
                compactionOpData.normalized = false;
                compactionOpData.value = height;
                _terrain.ExecuteSetOperation(ref compactionOperation, ref compactionOpData);
            }
        }
    }
}
