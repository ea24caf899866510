/*
 * Abstracts a heightmap terrain: grid resolution and sample spacing, normal and maximum bounds, a
 * 2D height array, and per-cell height reads and writes by integer x and z. It also refreshes the
 * collider with an optional offset that defaults to 0, refreshes LOD and vegetation, swaps height
 * buffers and resets.
 */
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// Interface for working with arbitrary Unity Terrain objects
    /// </summary>
    public interface TerrainWrapper
    {
        int GetWidthResolution();
        int GetHeightResolution();
        float GetSampleSizeX();
        float GetSampleSizeZ();
        float GetMaxHeight();
        Bounds GetBounds();
        Bounds GetMaximumBounds();
        float[,] GetHeightsCopy();
        void SetHeight(int x, int z, float height);
        void UpdateLODandVegetation();
        float GetHeight(int x, int z);
        float GetNewHeight(int x, int z);
        void UpdateCollider(float offset = 0f);
        Collider GetCollider();
        void SwapHeightBuffers();
        void Reset();
    }
}
