/*
 * Adapts an existing Unity Terrain to the same wrapper interface. Initialize gives the terrain and
 * its collider one shared working copy of the terrain data and keeps a second, untouched copy for
 * Reset. Heights live in two buffers in Unity's [z, x] layout, and the accessors swap the indices
 * so that callers pass (x, z). UpdateCollider writes the pending buffer with LOD updates deferred,
 * and UpdateLODandVegetation then applies them.
 */
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    [RequireComponent(typeof(Terrain))]
    [RequireComponent(typeof(TerrainCollider))]
    public class UnityTerrainWrapper : MonoBehaviour, TerrainWrapper
    {
        [SerializeField]
        [HideInInspector]
        private bool _showNativeTerrain = true;
        public bool ShowNativeTerrain
        {
            get
            {
                return _showNativeTerrain;
            }
            set
            {
                // Before Awake _terrain is null, so only the field changes, and Initialize applies
                // it later.
                if (_showNativeTerrain == value)
                {
                    return;
                }
                _showNativeTerrain = value;
                if (_terrain != null)
                {
                    _terrain.drawHeightmap = value;
                }
            }
        }

        private float[,] _heightsNew;
        private float[,] _heightsBackup;
        private Terrain _terrain;
        private TerrainCollider _terrainCollider;
        private TerrainData _colliderTerrainData;
        private TerrainData _terrainData;
        private TerrainData _terrainDataBackup;
        private Bounds _maximumBounds;
        private int _numSamplesX;
        private int _numSamplesZ;
        private float _sampleSizeX;
        private float _sampleSizeZ;
        private float _maxSizeY;

        private void Awake()
        {
            _terrain = GetComponent<Terrain>();
            _terrainCollider = GetComponent<TerrainCollider>();
            _colliderTerrainData = GetComponent<TerrainCollider>().terrainData;
            Initialize();
        }

        private void Initialize()
        {
            // Without terrain data the wrapper stays uninitialised and its buffers stay null.
            if (_terrain.terrainData == null)
            {
                return;
            }
            // The working copy is edited, while the backup keeps the starting heights for Reset.
            _terrainData = Instantiate(_terrain.terrainData);
            _terrainDataBackup = Instantiate(_terrain.terrainData);
            _terrain.terrainData = _terrainData;
            _terrainCollider.terrainData = _terrainData;

            // Unity heightmaps are square, so both counts are the heightmap resolution.
            _numSamplesX = _terrainData.heightmapResolution;
            _numSamplesZ = _terrainData.heightmapResolution;
            // heightmapScale gives the size of one sample step in X and Z and the full height
            // range in Y.
            _sampleSizeX = _terrainData.heightmapScale.x;
            _sampleSizeZ = _terrainData.heightmapScale.z;
            _maxSizeY = _terrainData.heightmapScale.y;

            // GetHeights returns normalised [z, x] arrays; the two calls give separate buffers.
            _heightsNew = _terrain.terrainData.GetHeights(0, 0, _numSamplesX, _numSamplesZ);
            _heightsBackup = _terrain.terrainData.GetHeights(0, 0, _numSamplesX, _numSamplesZ);

            _terrain.drawHeightmap = _showNativeTerrain;

            Vector3 position = _terrainCollider.bounds.center;
            Vector3 size = _terrainCollider.bounds.size;
            size.y = _maxSizeY;
            // Y spans from the transform up by maxSizeY, e.g. a transform Y of 2 and maxSizeY 10
            // give centre 7 and size 10.
            position.y = transform.position.y + _maxSizeY / 2f;
            _maximumBounds = new Bounds(position, size);
        }

        private void OnDestroy()
        {
            // Detaches the data before destroying it; true allows asset objects to be destroyed.
            _terrain.terrainData = null;
            DestroyImmediate(_terrainData, true);
            DestroyImmediate(_terrainDataBackup, true);
        }

        public Bounds GetBounds()
        {
            return _terrainCollider.bounds;
        }

        public Bounds GetMaximumBounds()
        {
            return _maximumBounds;
        }

        /// <summary>
        /// Transposes the committed [z, x] buffer into a new [x, z] array.
        /// </summary>
        public float[,] GetHeightsCopy()
        {
            float[,] copy = new float[_heightsBackup.GetLength(1), _heightsBackup.GetLength(0)];
            for (int i = 0; i < copy.GetLength(0); i++)
            {
                for (int j = 0; j < copy.GetLength(1); j++)
                {
                    copy[i, j] = _heightsBackup[j, i];
                }
            }
            return copy;
        }

        public float GetMaxHeight()
        {
            return _maxSizeY;
        }

        public float GetSampleSizeX()
        {
            return _sampleSizeX;
        }

        public float GetSampleSizeZ()
        {
            return _sampleSizeZ;
        }

        public int GetWidthResolution()
        {
            return _numSamplesX;
        }

        public int GetHeightResolution()
        {
            return _numSamplesZ;
        }

        public void UpdateCollider(float offset)
        {
            // LOD rebuilding is deferred until UpdateLODandVegetation. Offsets of 0.001 or less
            // fall back to Physics.defaultContactOffset.
            _terrainCollider.terrainData.SetHeightsDelayLOD(0, 0, _heightsNew);
            if (offset > 0.001f)
            {
                _terrainCollider.contactOffset = offset;
            }
            else
            {
                _terrainCollider.contactOffset = Physics.defaultContactOffset;
            }
        }

        public void UpdateLODandVegetation()
        {
            _terrain.ApplyDelayedHeightmapModification();
        }

        public Collider GetCollider()
        {
            return _terrainCollider;
        }

        public float GetHeight(int x, int z)
        {
            // The buffers are [z, x], so the indices are swapped.
            return _heightsBackup[z, x];
        }

        public float GetNewHeight(int x, int z)
        {
            return _heightsNew[z, x];
        }

        public void SetHeight(int x, int z, float height)
        {
            _heightsNew[z, x] = height;
        }

        /// <summary>
        /// Copies the pending heights into the committed buffer.
        /// </summary>
        public void SwapHeightBuffers()
        {
            for (int row = 0; row < _heightsNew.GetLength(1); row++)
            {
                for (int col = 0; col < _heightsNew.GetLength(0); col++)
                {
                    _heightsBackup[row, col] = _heightsNew[row, col];
                }
            }
        }

        /// <summary>
        /// Destroys the edited copy, points the terrain at the kept backup, and lets Initialize
        /// make fresh copies and reread both buffers, restoring the starting heights.
        /// </summary>
        public void Reset()
        {
            if (_terrain == null || _terrain.terrainData == null)
            {
                return;
            }

            if (_terrainData != null)
            {
                DestroyImmediate(_terrainData);
            }
            if (_terrainDataBackup != null)
            {
                _terrain.terrainData = _terrainDataBackup;
            }

            Initialize();
        }
    }
}
