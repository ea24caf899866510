// Stand-in for Unity's terrain: TerrainData keeps a real height array (GetHeights/SetHeights/interpolated heights); nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class TerrainData : Object
    {
        float[,] heights = new float[33, 33];
        Vector3 sizeValue = new Vector3(1000f, 600f, 1000f);
        public int heightmapResolution
        {
            get { return heights.GetLength(0); }
            // Clamps only, so 100 stays 100; Unity also rounds to a power of two plus one.
            set { int r = Math.Clamp(value, 33, 4097); heights = new float[r, r]; }
        }
        public Vector3 size { get { return sizeValue; } set { sizeValue = value; } }
        public Vector3 heightmapScale { get { int r = heightmapResolution - 1; return new Vector3(sizeValue.x / r, sizeValue.y, sizeValue.z / r); } }
        public float[,] GetHeights(int xBase, int yBase, int width, int height)
        {
            var result = new float[height, width];
            for (int y = 0; y < height; y++) for (int x = 0; x < width; x++) result[y, x] = heights[yBase + y, xBase + x];
            return result;
        }
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            int r = heightmapResolution;
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++)
                    if (yBase + y < r && xBase + x < r) heights[yBase + y, xBase + x] = Math.Clamp(values[y, x], 0f, 1f);
        }
        public void SetHeightsDelayLOD(int xBase, int yBase, float[,] values) { SetHeights(xBase, yBase, values); }
        public float GetInterpolatedHeight(float x, float y)
        {
            int r = heightmapResolution;
            float fx = Math.Clamp(x, 0f, 1f) * (r - 1), fy = Math.Clamp(y, 0f, 1f) * (r - 1);
            int x0 = (int)fx, y0 = (int)fy, x1 = Math.Min(x0 + 1, r - 1), y1 = Math.Min(y0 + 1, r - 1);
            float tx = fx - x0, ty = fy - y0;
            float a = heights[y0, x0] + (heights[y0, x1] - heights[y0, x0]) * tx;
            float b = heights[y1, x0] + (heights[y1, x1] - heights[y1, x0]) * tx;
            return (a + (b - a) * ty) * sizeValue.y;
        }
    }

    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
        public Terrain leftNeighbor { get; private set; }
        public Terrain rightNeighbor { get; private set; }
        public Terrain topNeighbor { get; private set; }
        public Terrain bottomNeighbor { get; private set; }
        public bool drawHeightmap { get; set; } = true;
        public Material materialTemplate { get; set; }
        public float basemapDistance { get; set; } = 1000f;
        public float heightmapPixelError { get; set; } = 5f;
        public bool castShadows { get; set; } = true;
        public void ApplyDelayedHeightmapModification() { }
    }
}
