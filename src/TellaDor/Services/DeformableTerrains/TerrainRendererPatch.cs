/*
 * Holds one grid mesh covering a window of the terrain's samples, starting at (startX, startZ) and
 * resolutionX by resolutionZ vertices in size. The constructor takes the vertex positions from the
 * terrain. Afterwards UpdateMesh rewrites only Y, and only while the patch is dirty. DrawPatch
 * submits the mesh for the current frame and Dispatch destroys it.
 */
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public class TerrainRendererPatch
    {
        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            set
            {
                _isDirty = value;
            }
        }

        private Mesh _mesh;
        /// <summary>
        /// Row-major with X fastest (index z × resolutionX + x), the same order in InitializeMesh
        /// and UpdateMesh.
        /// </summary>
        private Vector3[] _vertices;
        private int _resolutionX;
        private int _resolutionZ;
        private int _startX;
        private int _startZ;
        private bool _isDirty = false;

        public TerrainRendererPatch(DeformableTerrain terrain, int resolutionX, int resolutionZ, int startX, int startZ)
        {
            _resolutionX = resolutionX;
            _resolutionZ = resolutionZ;
            _startX = startX;
            _startZ = startZ;
            _vertices = new Vector3[_resolutionX * _resolutionZ];
            _mesh = MeshUtils.CreateGrid(_vertices, _resolutionX, _resolutionZ);
            InitializeMesh(terrain);
        }

        private void InitializeMesh(DeformableTerrain terrain)
        {
            // Pre-increment makes the first index 0.
            int v = -1;
            for (int z = 0; z < _resolutionZ; z++)
            {
                for (int x = 0; x < _resolutionX; x++)
                {
                    _vertices[++v] = terrain.GetPositionFromSample(x + _startX, z + _startZ);
                }
            }
            PushDataToMesh();
        }

        /// <summary>
        /// Both arrays are [x, z] over the whole terrain, so the patch start is added to each
        /// index. X and Z keep their initial values, and Y becomes height plus offset.
        /// </summary>
        public void UpdateMesh(ref float[,] heights, float[,] offsets)
        {
            if (_mesh == null || !_isDirty)
            {
                return;
            }
            int v = 0;
            for (int z = 0; z < _resolutionZ; z++)
            {
                for (int x = 0; x < _resolutionX; x++)
                {
                    Vector3 vec = _vertices[v];
                    vec.y = heights[x + _startX, z + _startZ] + offsets[x + _startX, z + _startZ];
                    _vertices[v] = vec;
                    v++;
                }
            }
            PushDataToMesh();
            _isDirty = false;
        }

        private void PushDataToMesh()
        {
            _mesh.vertices = _vertices;
            // After every vertex change, bounds and normals are recalculated so that culling and
            // lighting follow the new heights.
            _mesh.RecalculateBounds();
            _mesh.RecalculateNormals();
        }

        public void DrawPatch(Transform transform, Material material, int layer)
        {
            UnityEngine.Graphics.DrawMesh(_mesh, transform.localToWorldMatrix, material, layer);
        }

        public void Dispatch()
        {
            Object.Destroy(_mesh);
        }
    }
}
