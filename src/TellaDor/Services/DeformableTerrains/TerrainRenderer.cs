/*
 * Draws a deformable terrain as a grid of mesh patches and can raise the drawn surface where
 * particles touch it. Awake subscribes to the terrain's initialisation and particle-contact
 * events. Initialize copies the heights, builds patches of at most 255 samples per side that share
 * one border row or column, and then listens for terrain modifications. Modified samples and
 * changed visual offsets mark the affected patches dirty. Update rebuilds the dirty patches from
 * heights plus offsets, then draws every patch each frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(DeformableTerrain))]
    [RequireComponent(typeof(TerrainWrapper))]
    public class TerrainRenderer : MonoBehaviour
    {
        public Material meshMaterial;
        [HideInInspector]
        public float visualMergeScale = 1.0f;
        [HideInInspector]
        public float visualMergeDistance = 0.5f;
        [HideInInspector]
        public bool enableVisualMerge = false;

        private List<TerrainRendererPatch> _patches;
        private TerrainWrapper _terrainWrapper;
        private DeformableTerrain _terrain;
        private DeformableTerrain.SizeDataStruct _terrainSizeData;
        /// <summary>
        /// Local [x, z] copy of terrain heights, updated sample by sample from modification events.
        /// </summary>
        private float[,] _heights;
        /// <summary>
        /// Per-sample offsets added on top of _heights when the meshes are rebuilt.
        /// </summary>
        private float[,] _visualHeights;
        private float[,] _visualMergeKernel;
        /// <summary>
        /// The delegate is created once in Awake, so each contact reuses the same instance.
        /// </summary>
        private Action<int, int, float> _mergeAction;
        /// <summary>
        /// Turns a volume into the height it has when spread over one sample cell, e.g. 0.5 by 0.5
        /// cells give a factor of 4.
        /// </summary>
        private float _volumeHeightFactor;
        private int _numPatchesX;
        private int _numPatchesZ;
        private int _kernelSize;
        /// <summary>
        /// Neighbouring patches share one row or column, so each patch begins 254 samples after the
        /// previous one.
        /// </summary>
        private int _maxPatchResolution = 255; //must be (power of 2 -1)
        /// <summary>
        /// Update rebuilds patch meshes only while this is set.
        /// </summary>
        private bool _isDirty = false;
        private bool _isInitialized = false;

        private void Awake()
        {
            _terrain = GetComponent<DeformableTerrain>();
            _terrainWrapper = GetComponent<TerrainWrapper>();
            _visualMergeKernel = MathUtils.CreateGaussianKernel(5);
            _kernelSize = _visualMergeKernel.GetLength(0);
            _mergeAction = AddVisualOffset;

            // SizeData is needed for Initialize, so it waits until the terrain raises its
            // initialised event.
            _terrain.InitializedEvent += Initialize;
            _terrain.OnParticleContact += OnParticleContactEvent;
        }

        private void Initialize()
        {
            _terrainSizeData = _terrain.SizeData;
            _volumeHeightFactor = 1.0f / (_terrainSizeData.SampleSizeX * _terrainSizeData.SampleSizeZ);
            if (_terrainSizeData.NumSamplesX <= 1 || _terrainSizeData.NumSamplesZ <= 1)
            {
                throw new System.Exception("Number of samples (resolution) of the terrain cannot be 1 or less");
            }
            _heights = new float[_terrainSizeData.NumSamplesX, _terrainSizeData.NumSamplesZ];
            for (int row = 0; row < _terrainSizeData.NumSamplesX; row++)
            {
                for (int col = 0; col < _terrainSizeData.NumSamplesZ; col++)
                {
                    _heights[row, col] = _terrain.GetHeight(row, col, false);
                }
            }
            CreatePatches();
            _visualHeights = new float[_terrainSizeData.NumSamplesX, _terrainSizeData.NumSamplesZ];
            // Every entry of the new array is zero, so this marks nothing dirty here.
            ClearVisualOffset();
            // Subscribes only once _heights and the patches exist, so the handler never sees them
            // null.
            _terrain.OnTerrainModified += OnTerrainModified;
            _isInitialized = true;
        }

        public void CreatePatches()
        {
            // (N - 2) / 254 + 1 patches, e.g. N 255 gives 1, N 256 gives 2, and N 600 gives 3.
            _numPatchesX = (_terrainSizeData.NumSamplesX - 2) / (_maxPatchResolution - 1) + 1;
            _numPatchesZ = (_terrainSizeData.NumSamplesZ - 2) / (_maxPatchResolution - 1) + 1;
            _patches = new List<TerrainRendererPatch>(_numPatchesX * _numPatchesZ);
            // Counts the samples still uncovered; it drops by 254 per patch because the border is
            // shared. For N 600 it runs 600, 346, 92, so the patch widths are 255, 255 and 92.
            int remainZ = _terrainSizeData.NumSamplesZ;
            for (int z = 0; z < _numPatchesZ; z++)
            {
                int remainX = _terrainSizeData.NumSamplesX;
                for (int x = 0; x < _numPatchesX; x++)
                {
                    // Clamping at 0 keeps a negative remainder from producing a negative patch
                    // size.
                    int patchX = Mathf.Min(_maxPatchResolution, Mathf.Max(remainX, 0));
                    int patchZ = Mathf.Min(_maxPatchResolution, Mathf.Max(remainZ, 0));
                    _patches.Add(new TerrainRendererPatch(_terrain, patchX, patchZ, x * (_maxPatchResolution - 1), z * (_maxPatchResolution - 1)));
                    remainX -= _maxPatchResolution - 1;
                }
                remainZ -= _maxPatchResolution - 1;
            }
        }

        private void OnTerrainModified(DeformableTerrain.ModifiedTerrainData data)
        {
            // Events from other terrains are ignored.
            if (data.id == _terrain.Id)
            {
                foreach (int sampleID in data.modifiedSamples)
                {
                    // Sample IDs are row-major with X fastest, e.g. NumSamplesX 100 and ID 205
                    // give z 2 and x 5.
                    int z = sampleID / _terrainSizeData.NumSamplesX;
                    int x = sampleID % _terrainSizeData.NumSamplesX;
                    _heights[x, z] = _terrain.GetNewHeight(x, z, false);
                    _isDirty = true;
                    SetAffectedPatchesDirty(x, z);
                }
            }
        }

        /// <summary>
        /// A sample in a patch's first column or row is also the last of the previous patch, so the
        /// patches to the left, below and diagonally are marked as well. E.g. x 254 has patch index
        /// 1 and remainder 0, so patches 1 and 0 are dirty.
        /// </summary>
        private void SetAffectedPatchesDirty(int x, int z)
        {
            int xPatchIndex = x / (_maxPatchResolution - 1);
            int zPatchIndex = z / (_maxPatchResolution - 1);
            int patchIndex = zPatchIndex * _numPatchesX + xPatchIndex;
            //assumes that all patches have the same resolution (_maxPatchResolution)
            if (patchIndex < _patches.Count)
            {
                _patches[patchIndex].IsDirty = true;
            }

            // Reduces the coordinates to positions within the patch so that the shared borders can
            // be detected.
            x %= _maxPatchResolution - 1;
            z %= _maxPatchResolution - 1;

            //x is on the "right border" (only one x sample shared between patches in x direction) of a patch
            if (x == 0 && xPatchIndex > 0)
            {
                _patches[patchIndex - 1].IsDirty = true;
            }
            //z is on the "lower border" (only one z sample shared between patches in z direction) of a patch
            if (z == 0 && zPatchIndex > 0)
            {
                _patches[patchIndex - _numPatchesX].IsDirty = true;
            }
            if (z == 0 && x == 0 && xPatchIndex > 0 && zPatchIndex > 0)
            {
                _patches[patchIndex - _numPatchesX - 1].IsDirty = true;
            }
        }

        private void ClearVisualOffset()
        {
            for (int row = 0; row < _terrainSizeData.NumSamplesX; row++)
            {
                for (int col = 0; col < _terrainSizeData.NumSamplesZ; col++)
                {
                    // The patches that show an offset must be rebuilt without it.
                    if (_visualHeights[row, col] != 0f)
                    {
                        _isDirty = true;
                        SetAffectedPatchesDirty(row, col);
                    }
                    _visualHeights[row, col] = 0f;
                }
            }
        }

        public void OnParticleContactEvent(IParticleManager particleMgr, Manager.ContactData[] contactData, int[] contactIndices, int start, int end)
        {
            // When disabled or merging is off, the offsets from earlier contacts are left in
            // place.
            if (!enabled || !enableVisualMerge)
            {
                return;
            }
            // Offsets are rebuilt from scratch, so only contacts in this batch contribute.
            ClearVisualOffset();
            // End is inclusive.
            for (int i = start; i <= end; i++)
            {
                // contactIndices maps to particle indices, which also index contactData.
                int particleIndex = contactIndices[i];
                float distance = contactData[particleIndex].distance;
                if (distance > visualMergeDistance)
                {
                    //this should never happen
                    continue;
                }
                Vector3 position = particleMgr.GetParticlePosition(particleIndex);
                // A particle's volume as a cube of its diameter, converted to height, e.g.
                // diameter 0.1 with 0.5 by 0.5 cells gives 0.001 × 4 = 0.004.
                float volume = Mathf.Pow(_terrainSizeData.ParticleDiameter, 3f);
                volume *= _volumeHeightFactor;
                VisuallyMerge(position, distance, volume);
            }
        }

        /// <summary>
        /// Skips near-zero volumes, distances at or beyond visualMergeDistance, and distances below
        /// -0.01. Small negative distances are clamped to 0.
        /// </summary>
        public void VisuallyMerge(Vector3 position, float distance, float volume)
        {
            //this should never happen
            if ((volume > -0.00001f && volume < 0.0001f) || distance >= visualMergeDistance || distance < -0.01f)
            {
                return;
            }

            if (distance < 0f)
            {
                distance = 0f;
            }

            // E.g. merge distance 0.5 and distance 0.2 give a factor of 0.6.
            float distanceFactor = (visualMergeDistance - distance) / visualMergeDistance;

            _terrain.GetSampleFromPosition(position.x, position.z, out int x, out int z, out float _, out float _);

            //do not apply to samples that are blocked
            if (_terrain.GetSampleStatus(x, z, DeformableTerrain.SampleStatus.Blocked))
            {
                return;
            }

            //calculate the decimal part of the point that is on the trianglemesh
            float xDecimal = (position.x - transform.position.x - x * _terrainSizeData.SampleSizeX) / _terrainSizeData.SampleSizeX;
            float zDecimal = (position.z - transform.position.z - z * _terrainSizeData.SampleSizeZ) / _terrainSizeData.SampleSizeZ;
            volume *= distanceFactor;
            // The kernel hands a weighted share of the volume, for each sample it covers, to
            // _mergeAction.
            MathUtils.ApplyBlurredValueToGrid(volume, _visualMergeKernel, _kernelSize, _mergeAction, x, z, xDecimal, zDecimal);
        }

        private void AddVisualOffset(int x, int z, float value)
        {
            // The kernel reaches past the terrain's edge, where there is no sample to offset.
            if (!NeighbourUtils.IsInsideTerrain(ref _terrainSizeData, x, z))
            {
                return;
            }
            // Only a positive offset marks the renderer and the patches that hold the sample dirty.
            if (value > 0.0f)
            {
                _isDirty = true;
                SetAffectedPatchesDirty(x, z);
            }
            // Contributions from several particles add up at the same sample.
            _visualHeights[x, z] += value * visualMergeScale;
        }

        /// <summary>
        /// Graphics.DrawMesh draws for a single frame only, so every patch is submitted again each
        /// frame, whether or not it was rebuilt.
        /// </summary>
        private void Update()
        {
            if (!_isInitialized)
            {
                return;
            }

            if (_isDirty)
            {
                // Every patch is asked, but patches that are not dirty return at once.
                foreach (TerrainRendererPatch patch in _patches)
                {
                    patch.UpdateMesh(ref _heights, _visualHeights);
                }
                _isDirty = false;
            }
            foreach (TerrainRendererPatch patch in _patches)
            {
                patch.DrawPatch(transform, meshMaterial, gameObject.layer);
            }
        }

        /// <summary>
        /// Destroys the patch meshes and stops listening for terrain modifications.
        /// </summary>
        private void OnDestroy()
        {
            if (_patches != null)
            {
                foreach (TerrainRendererPatch patch in _patches)
                {
                    patch.Dispatch();
                }
                _patches.Clear();
            }
            _terrain.OnTerrainModified -= OnTerrainModified;
        }
    }
}
