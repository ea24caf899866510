// Stand-in for Unity's terrain: TerrainData keeps a real height array (GetHeights/SetHeights/interpolated heights); nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TerrainRenderFlags { Heightmap = 1, Trees = 2, Details = 4, All = 7 }
    public enum DetailRenderMode { GrassBillboard, VertexLit, Grass }

    public struct TreeInstance
    {
        public Vector3 position;
        public float widthScale;
        public float heightScale;
        public float rotation;
        public Color32 color;
        public Color32 lightmapColor;
        public int prototypeIndex;
    }

    public sealed class TreePrototype { public GameObject prefab { get; set; } public float bendFactor { get; set; } }
    public sealed class DetailPrototype
    {
        public GameObject prototype { get; set; }
        public Texture2D prototypeTexture { get; set; }
        public float minWidth { get; set; } = 1f;
        public float maxWidth { get; set; } = 2f;
        public float minHeight { get; set; } = 1f;
        public float maxHeight { get; set; } = 2f;
        public DetailRenderMode renderMode { get; set; }
        public bool usePrototypeMesh { get; set; }
    }
    public sealed class TerrainLayer : Object
    {
        public Texture2D diffuseTexture { get; set; }
        public Texture2D normalMapTexture { get; set; }
        public Vector2 tileSize { get; set; } = new Vector2(15f, 15f);
        public Vector2 tileOffset { get; set; }
    }

    public sealed class TerrainData : Object
    {
        float[,] heights = new float[33, 33];
        Vector3 sizeValue = new Vector3(1000f, 600f, 1000f);
        public int heightmapResolution
        {
            get { return heights.GetLength(0); }
            set { int r = Math.Clamp(value, 33, 4097); heights = new float[r, r]; }
        }
        public int heightmapWidth { get { return heightmapResolution; } }
        public int heightmapHeight { get { return heightmapResolution; } }
        public Vector3 size { get { return sizeValue; } set { sizeValue = value; } }
        public Vector3 heightmapScale { get { int r = heightmapResolution - 1; return new Vector3(sizeValue.x / r, sizeValue.y, sizeValue.z / r); } }
        public Bounds bounds { get { return new Bounds(new Vector3(sizeValue.x / 2f, sizeValue.y / 2f, sizeValue.z / 2f), sizeValue); } }
        public int alphamapResolution { get; set; } = 512;
        public int alphamapWidth { get { return alphamapResolution; } }
        public int alphamapHeight { get { return alphamapResolution; } }
        public int alphamapLayers { get { return terrainLayers.Length; } }
        public int baseMapResolution { get; set; } = 1024;
        public int detailResolution { get; private set; } = 1024;
        public int detailWidth { get { return detailResolution; } }
        public int detailHeight { get { return detailResolution; } }
        public TreeInstance[] treeInstances { get; set; } = new TreeInstance[0];
        public int treeInstanceCount { get { return treeInstances.Length; } }
        public TreePrototype[] treePrototypes { get; set; } = new TreePrototype[0];
        public DetailPrototype[] detailPrototypes { get; set; } = new DetailPrototype[0];
        public TerrainLayer[] terrainLayers { get; set; } = new TerrainLayer[0];
        public float wavingGrassStrength { get; set; } = 0.5f;
        public float wavingGrassAmount { get; set; } = 0.5f;
        public float wavingGrassSpeed { get; set; } = 0.5f;
        public Color wavingGrassTint { get; set; }

        public float GetHeight(int x, int y)
        {
            int r = heightmapResolution;
            return heights[Math.Clamp(y, 0, r - 1), Math.Clamp(x, 0, r - 1)] * sizeValue.y;
        }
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
        public float GetSteepness(float x, float y)
        {
            float d = 1f / (heightmapResolution - 1);
            float dx = (GetInterpolatedHeight(x + d, y) - GetInterpolatedHeight(x - d, y)) / (2f * d * sizeValue.x);
            float dz = (GetInterpolatedHeight(x, y + d) - GetInterpolatedHeight(x, y - d)) / (2f * d * sizeValue.z);
            return (float)(Math.Atan(Math.Sqrt(dx * dx + dz * dz)) * 180.0 / Math.PI);
        }
        public Vector3 GetInterpolatedNormal(float x, float y)
        {
            float d = 1f / (heightmapResolution - 1);
            float dx = (GetInterpolatedHeight(x + d, y) - GetInterpolatedHeight(x - d, y)) / (2f * d * sizeValue.x);
            float dz = (GetInterpolatedHeight(x, y + d) - GetInterpolatedHeight(x, y - d)) / (2f * d * sizeValue.z);
            float len = (float)Math.Sqrt(dx * dx + 1f + dz * dz);
            return new Vector3(-dx / len, 1f / len, -dz / len);
        }
        public float[,,] GetAlphamaps(int x, int y, int width, int height) { return new float[height, width, Math.Max(1, alphamapLayers)]; }
        public void SetAlphamaps(int x, int y, float[,,] map) { }
        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer) { return new int[height, width]; }
        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details) { }
        public void SetDetailResolution(int detailResolution, int resolutionPerPatch) { this.detailResolution = detailResolution; }
        public void RefreshPrototypes() { }
        public void SyncHeightmap() { }
    }

    public sealed class Terrain : Behaviour
    {
        static readonly List<Terrain> all = new List<Terrain>();
        public Terrain() { lock (all) all.Add(this); }
        public static Terrain activeTerrain { get { var t = activeTerrains; return t.Length > 0 ? t[0] : null; } }
        public static Terrain[] activeTerrains
        {
            get
            {
                var list = new List<Terrain>();
                lock (all) { all.RemoveAll(t => t == null); foreach (var t in all) if (t.isActiveAndEnabled) list.Add(t); }
                return list.ToArray();
            }
        }
        public TerrainData terrainData { get; set; }
        public Terrain leftNeighbor { get; private set; }
        public Terrain rightNeighbor { get; private set; }
        public Terrain topNeighbor { get; private set; }
        public Terrain bottomNeighbor { get; private set; }
        public bool drawHeightmap { get; set; } = true;
        public bool drawTreesAndFoliage { get; set; } = true;
        public bool drawInstanced { get; set; }
        public bool allowAutoConnect { get; set; } = true;
        public Material materialTemplate { get; set; }
        public float basemapDistance { get; set; } = 1000f;
        public float heightmapPixelError { get; set; } = 5f;
        public int heightmapMaximumLOD { get; set; }
        public float detailObjectDistance { get; set; } = 80f;
        public float detailObjectDensity { get; set; } = 1f;
        public float treeDistance { get; set; } = 5000f;
        public float treeBillboardDistance { get; set; } = 50f;
        public int treeMaximumFullLODCount { get; set; } = 50;
        public bool castShadows { get; set; } = true;
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.TwoSided;
        public int groupingID { get; set; }
        public void SetNeighbors(Terrain left, Terrain top, Terrain right, Terrain bottom) { leftNeighbor = left; topNeighbor = top; rightNeighbor = right; bottomNeighbor = bottom; }
        public float SampleHeight(Vector3 worldPosition)
        {
            if (terrainData == null) return 0f;
            Vector3 o = GetPosition(), s = terrainData.size;
            return terrainData.GetInterpolatedHeight((worldPosition.x - o.x) / s.x, (worldPosition.z - o.z) / s.z);
        }
        public Vector3 GetPosition() { return transform != null ? transform.position : new Vector3(0f, 0f, 0f); }
        public void ApplyDelayedHeightmapModification() { }
        public void Flush() { }
        public void AddTreeInstance(TreeInstance instance)
        {
            if (terrainData == null) return;
            var t = terrainData.treeInstances; Array.Resize(ref t, t.Length + 1); t[t.Length - 1] = instance; terrainData.treeInstances = t;
        }
        public static Terrain CreateTerrainGameObject(TerrainData assignTerrain)
        {
            var go = new GameObject("Terrain");
            var t = go.AddComponent<Terrain>();
            t.terrainData = assignTerrain;
            return t;
        }
        public static void SetConnectivityDirty() { }
    }
}
