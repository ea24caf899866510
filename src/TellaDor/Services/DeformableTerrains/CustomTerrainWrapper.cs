/*
 * Builds a flat, fixed-size grid terrain of numSamplesX by numSamplesZ samples, spaced sampleSize
 * apart, on top of a TerrainCollider so that physics can collide with a deformable surface.
 * Heights are normalised to maxSizeY and held in two [x, z] buffers: SetHeight writes the pending
 * buffer, GetHeight reads the committed one, SwapHeightBuffers copies pending into committed, and
 * UpdateCollider pushes the pending buffer into the collider. Awake must run before any other
 * call, because it allocates both buffers and gives the collider its own copy of the terrain data,
 * which OnDestroy destroys.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(TerrainCollider))]
    public class CustomTerrainWrapper : MonoBehaviour, TerrainWrapper
    {
        /// <summary>
        /// Spacing between samples on both axes, which is why GetSampleSizeX and GetSampleSizeZ
        /// return the same value.
        /// </summary>
        public float sampleSize;
        public int numSamplesX;
        public int numSamplesZ;
        public float maxSizeY;
        /// <summary>
        /// On Reset, x and z are truncated to sample indices and y is a world height stored
        /// normalised, e.g. (3.7, 5, 2) with maxSizeY 10 sets sample [3, 2] to 0.5 in both buffers.
        /// </summary>
        public List<Vector3> positionOverrides = new List<Vector3>();
        private TerrainCollider _collider;
        /// <summary>
        /// XZ extent of the grid, with Y taken from the collider's current bounds and refreshed by
        /// UpdateCollider.
        /// </summary>
        private Bounds _localBounds;
        /// <summary>
        /// Full grid extent, with height maxSizeY starting at the transform's Y.
        /// </summary>
        private Bounds _maximumBounds;
        private float[,] _heightsNew;
        private float[,] _heightsBackup;

        private void Awake()
        {
            _collider = GetComponent<TerrainCollider>();
            _heightsNew = new float[numSamplesX, numSamplesZ];
            _heightsBackup = new float[numSamplesX, numSamplesZ];
            // Reset writes into both buffers, so it must run after they are allocated.
            Reset();
            // N samples span N - 1 intervals, e.g. numSamplesX 11 with sampleSize 0.5 gives a
            // width of 5.
            Vector3 maxSize = new Vector3(sampleSize * (numSamplesX - 1), maxSizeY, sampleSize * (numSamplesZ - 1));
            // The centre sits at half the extents past transform.position, so the grid starts at
            // the transform and grows along +X, +Y and +Z.
            Vector3 maxPosition = new Vector3(maxSize.x / 2, maxSizeY / 2, maxSize.z / 2);
            maxPosition += transform.position;
            _maximumBounds = new Bounds(maxPosition, maxSize);
            Vector3 localSize = maxSize;
            localSize.y = _collider.bounds.size.y;
            Vector3 localPos = maxPosition;
            localPos.y = _collider.bounds.center.y;
            _localBounds = new Bounds(localPos, localSize);

            //there has to be an actual terrain behind this terrainCollider for UnityEngine to subdivide the PhysX shapes
            //otherwise the terrain is one very large PhysX shape (up to one single tri) and particles will fall through it quite easily
            TerrainData terrainData = Instantiate(_collider.terrainData);
            // At least 33 and at least the larger sample count, e.g. 20 by 50 samples gives 50.
            terrainData.heightmapResolution = Mathf.Max(Mathf.Max(numSamplesX, numSamplesZ), 33);
            // The resolution is read back so that one heightmap step equals sampleSize, e.g.
            // resolution 33 with sampleSize 0.5 gives 16 units, and Y is maxSizeY so that a
            // normalised height of 1 reaches maxSizeY.
            terrainData.size = new Vector3((terrainData.heightmapResolution - 1) * sampleSize, maxSizeY, (terrainData.heightmapResolution - 1) * sampleSize);
            Terrain terrain = GetComponent<Terrain>();
            if (terrain == null)
            {
                terrain = gameObject.AddComponent<Terrain>();
            }
            _collider.terrainData = terrainData;
            terrain.terrainData = _collider.terrainData; //use the modified terrainData here
            // The Terrain component only backs the collider and is disabled so it does not draw
            // itself.
            terrain.enabled = false;
        }

        private void OnDestroy()
        {
            // Destroys the instance created in Awake, not the asset it was copied from.
            DestroyImmediate(_collider.terrainData);
            _collider.terrainData = null;
        }

        public Bounds GetBounds()
        {
            return _localBounds;
        }

        public Bounds GetMaximumBounds()
        {
            return _maximumBounds;
        }

        public Collider GetCollider()
        {
            return _collider;
        }

        public float GetMaxHeight()
        {
            return maxSizeY;
        }

        public float GetSampleSizeX()
        {
            return sampleSize;
        }

        public float GetSampleSizeZ()
        {
            return sampleSize;
        }

        public int GetWidthResolution()
        {
            return numSamplesX;
        }

        public int GetHeightResolution()
        {
            return numSamplesZ;
        }

        public void UpdateLODandVegetation()
        {
        }

        /// <summary>
        /// SetHeights takes [z, x] arrays, so the pending [x, z] buffer is transposed first. Only
        /// the numSamplesX by numSamplesZ corner at (0, 0) is written. An offset of 0.001 or less
        /// falls back to Physics.defaultContactOffset.
        /// </summary>
        public void UpdateCollider(float offset)
        {
            float[,] heights = new float[_heightsNew.GetLength(1), _heightsNew.GetLength(0)];
            for (int i = 0; i < _heightsNew.GetLength(1); i++)
            {
                for (int j = 0; j < _heightsNew.GetLength(0); j++)
                {
                    heights[i, j] = _heightsNew[j, i];
                }
            }
            _collider.terrainData.SetHeights(0, 0, heights);
            if (offset > 0.001f)
            {
                _collider.contactOffset = offset;
            }
            else
            {
                _collider.contactOffset = Physics.defaultContactOffset;
            }
            // New heights change the collider's vertical extent, so the local bounds take Y from
            // it again.
            _localBounds.size = new Vector3(_localBounds.size.x, _collider.bounds.size.y, _localBounds.size.z);
            _localBounds.center = new Vector3(_localBounds.center.x, _collider.bounds.center.y, _localBounds.center.z);
        }

        /// <summary>
        /// Returns the committed height from the last SwapHeightBuffers, not the pending value that
        /// SetHeight wrote.
        /// </summary>
        public float GetHeight(int x, int z)
        {
            return _heightsBackup[x, z];
        }

        public void SetHeight(int x, int z, float height)
        {
            _heightsNew[x, z] = height;
        }

        public float GetNewHeight(int x, int z)
        {
            return _heightsNew[x, z];
        }

        /// <summary>
        /// Copies rather than swaps, so afterwards both buffers hold the same heights.
        /// </summary>
        public void SwapHeightBuffers()
        {
            for (int row = 0; row < _heightsNew.GetLength(0); row++)
            {
                for (int col = 0; col < _heightsNew.GetLength(1); col++)
                {
                    _heightsBackup[row, col] = _heightsNew[row, col];
                }
            }
        }

        public float[,] GetHeightsCopy()
        {
            float[,] copy = new float[_heightsNew.GetLength(0), _heightsNew.GetLength(1)];
            // Array.Copy copies a 2D array's elements in row-major order, so the copy keeps the
            // [x, z] layout.
            System.Array.Copy(_heightsNew, copy, _heightsNew.Length);
            return copy;
        }

        /// <summary>
        /// Zeroes both buffers before applying the overrides, so every sample without an override
        /// returns to height 0.
        /// </summary>
        public void Reset()
        {
            for (int row = 0; row < numSamplesX; row++)
            {
                for (int col = 0; col < numSamplesZ; col++)
                {
                    _heightsNew[row, col] = 0;
                    _heightsBackup[row, col] = 0;
                }
            }

            foreach (Vector3 posOverride in positionOverrides)
            {
                _heightsNew[(int)posOverride.x, (int)posOverride.z] = posOverride.y / GetMaxHeight();
                _heightsBackup[(int)posOverride.x, (int)posOverride.z] = posOverride.y / GetMaxHeight();
            }
        }

        /// <summary>
        /// Always returns 0.
        /// </summary>
        public int GetTopTerrain()
        {
            return 0;
        }
    }
}
