using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// Grid maths of the deformable terrains: gaussian spreading of a value over samples, bilinear
    /// sample lookup, dilation of a sample mask and sorted unique index lists.
    /// </summary>
    public static class MathUtils
    {
        /// <summary>
        /// A size x size gaussian kernel (sigma a quarter of the size) whose weights add up to 1.
        /// </summary>
        public static float[,] CreateGaussianKernel(int size)
        {
            var kernel = new float[size, size];
            float sigma = Mathf.Max(size / 4f, 0.5f);
            float half = (size - 1) / 2f;
            float sum = 0f;
            for (int x = 0; x < size; x++)
            {
                for (int z = 0; z < size; z++)
                {
                    float dx = x - half, dz = z - half;
                    kernel[x, z] = Mathf.Exp(-(dx * dx + dz * dz) / (2f * sigma * sigma));
                    sum += kernel[x, z];
                }
            }
            for (int x = 0; x < size; x++)
                for (int z = 0; z < size; z++)
                    kernel[x, z] /= sum;
            return kernel;
        }

        /// <summary>
        /// Spreads value over the samples around (xSample, zSample) with the kernel, its centre
        /// shifted by the decimals (0..1 towards the next sample), so the parts add up to value.
        /// </summary>
        public static void ApplyBlurredValueToGrid(float value, float[,] kernel, int kernelSize, Action<int, int, float> apply,
            int xSample, int zSample, float xDecimal, float zDecimal)
        {
            int half = kernelSize / 2;
            xDecimal = Mathf.Clamp01(xDecimal);
            zDecimal = Mathf.Clamp01(zDecimal);
            var parts = new Dictionary<Vector2Int, float>();
            for (int i = 0; i < kernelSize; i++)
            {
                for (int j = 0; j < kernelSize; j++)
                {
                    float w = value * kernel[i, j];
                    int x = xSample + i - half, z = zSample + j - half;
                    Add(parts, x, z, w * (1 - xDecimal) * (1 - zDecimal));
                    Add(parts, x + 1, z, w * xDecimal * (1 - zDecimal));
                    Add(parts, x, z + 1, w * (1 - xDecimal) * zDecimal);
                    Add(parts, x + 1, z + 1, w * xDecimal * zDecimal);
                }
            }
            foreach (var part in parts)
            {
                apply(part.Key.x, part.Key.y, part.Value);
            }
        }

        private static void Add(Dictionary<Vector2Int, float> parts, int x, int z, float value)
        {
            if (value == 0f) return;
            var key = new Vector2Int(x, z);
            parts.TryGetValue(key, out float old);
            parts[key] = old + value;
        }

        /// <summary>
        /// The sample at or below the position (samples lie at whole multiples of the sample size
        /// from the terrain's origin) and the position's fraction towards the next sample.
        /// </summary>
        public static void GetBilinealInterpolationInfo(DeformableTerrain terrain, ref DeformableTerrain.SizeDataStruct sizeData,
            float posX, float posZ, out int sampleX, out int sampleZ, out float percentageX, out float percentageZ)
        {
            Vector3 origin = terrain.transform.position;
            float x = (posX - origin.x) / sizeData.SampleSizeX;
            float z = (posZ - origin.z) / sizeData.SampleSizeZ;
            sampleX = Mathf.FloorToInt(x);
            sampleZ = Mathf.FloorToInt(z);
            percentageX = x - sampleX;
            percentageZ = z - sampleZ;
        }

        /// <summary>
        /// Grows the true samples of the mask by one sample per iteration (8-neighbourhood), within
        /// the given window widened by the iterations; onGrow is called for each sample that turns
        /// true. aux is used as scratch.
        /// </summary>
        public static void Dilate(ref SampleData<bool> data, ref SampleData<bool> aux, int minX, int minZ, int maxX, int maxZ,
            int iterations, Action<int, int> onGrow)
        {
            for (int it = 1; it <= iterations; it++)
            {
                int x0 = Mathf.Max(minX - it, 0), z0 = Mathf.Max(minZ - it, 0);
                int x1 = Mathf.Min(maxX + it, data.SizeX - 1), z1 = Mathf.Min(maxZ + it, data.SizeZ - 1);
                for (int x = x0; x <= x1; x++)
                    for (int z = z0; z <= z1; z++)
                        aux[x, z] = data[x, z];

                var grown = new List<Vector2Int>();
                for (int x = x0; x <= x1; x++)
                {
                    for (int z = z0; z <= z1; z++)
                    {
                        if (aux[x, z]) continue;
                        if (HasTrueNeighbour(aux, x, z))
                            grown.Add(new Vector2Int(x, z));
                    }
                }
                if (grown.Count == 0) return;
                foreach (var sample in grown)
                {
                    data[sample.x, sample.y] = true;
                    onGrow?.Invoke(sample.x, sample.y);
                }
            }
        }

        private static bool HasTrueNeighbour(SampleData<bool> mask, int x, int z)
        {
            for (int dx = -1; dx <= 1; dx++)
            {
                for (int dz = -1; dz <= 1; dz++)
                {
                    int nx = x + dx, nz = z + dz;
                    if ((dx == 0 && dz == 0) || nx < 0 || nz < 0 || nx >= mask.SizeX || nz >= mask.SizeZ) continue;
                    if (mask[nx, nz]) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sorts the list ascending and leaves each value once, in place.
        /// </summary>
        public static void RemoveDuplicatesAndSortList(List<int> list)
        {
            list.Sort();
            int write = 0;
            for (int read = 0; read < list.Count; read++)
            {
                if (write == 0 || list[read] != list[write - 1])
                    list[write++] = list[read];
            }
            list.RemoveRange(write, list.Count - write);
        }
    }

    /// <summary>
    /// Mesh helpers of the deformable terrains.
    /// </summary>
    public static class MeshUtils
    {
        /// <summary>
        /// A grid mesh over the given vertices (x fastest within each z row), two triangles a cell.
        /// </summary>
        public static Mesh CreateGrid(Vector3[] vertices, int resolutionX, int resolutionZ)
        {
            var triangles = new int[Mathf.Max(resolutionX - 1, 0) * Mathf.Max(resolutionZ - 1, 0) * 6];
            int t = 0;
            for (int z = 0; z < resolutionZ - 1; z++)
            {
                for (int x = 0; x < resolutionX - 1; x++)
                {
                    int v = z * resolutionX + x;
                    triangles[t++] = v;
                    triangles[t++] = v + resolutionX;
                    triangles[t++] = v + 1;
                    triangles[t++] = v + 1;
                    triangles[t++] = v + resolutionX;
                    triangles[t++] = v + resolutionX + 1;
                }
            }
            var mesh = new Mesh();
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            return mesh;
        }

        /// <summary>
        /// How far above the sample's height the centre of a particle of this radius must be so
        /// the particle touches none of the neighbouring samples' heights.
        /// </summary>
        public static float FindMinParticleHeightWithNoCollision(DeformableTerrain terrain, float radius, int sampleX, int sampleZ,
            int numSamplesX, int numSamplesZ)
        {
            ref DeformableTerrain.SizeDataStruct size = ref terrain.SizeData;
            float baseHeight = terrain.GetHeight(sampleX, sampleZ, false);
            float result = radius;
            int reachX = Mathf.CeilToInt(radius / Mathf.Max(size.SampleSizeX, 1e-4f));
            int reachZ = Mathf.CeilToInt(radius / Mathf.Max(size.SampleSizeZ, 1e-4f));
            for (int x = Mathf.Max(sampleX - reachX, 0); x <= Mathf.Min(sampleX + reachX, numSamplesX - 1); x++)
            {
                for (int z = Mathf.Max(sampleZ - reachZ, 0); z <= Mathf.Min(sampleZ + reachZ, numSamplesZ - 1); z++)
                {
                    float dx = (x - sampleX) * size.SampleSizeX, dz = (z - sampleZ) * size.SampleSizeZ;
                    float d2 = dx * dx + dz * dz;
                    if (d2 > radius * radius) continue;
                    float needed = terrain.GetHeight(x, z, false) - baseHeight + Mathf.Sqrt(radius * radius - d2);
                    if (needed > result) result = needed;
                }
            }
            return result;
        }
    }
}
