/*
 * Static helpers for grids of deformable terrains that share their edge samples with their
 * neighbours. Boundary tests such as IsBorder, IsCorner and IsInsideTerrain classify a sample
 * index against a terrain's sample counts. GetNeighbourFromSample and GetAffectedNeighbours map an
 * index onto the neighbour terrains that hold the same point, shifting it by NumSamples - 1
 * because adjacent terrains overlap by one row or column. GetNeighboursSetupForGivenResolution and
 * GetBestNeighboursCombinationForGridSize choose how many terrains, and at which resolution, cover
 * a requested area. TransferHeightsFromTerrain copies heights from one Unity Terrain to another by
 * world position.
 */
using UnityEngine;
using Zenject;


namespace TellaDor.Services.DeformableTerrains
{
    public static class NeighbourUtils
    {
        /// <summary>
        /// Ranking rules for GetBestNeighboursCombinationForGridSize; the first criterion passed
        /// weighs twice as much as the second.
        /// </summary>
        public enum NeighboursCreationCriterion
        {
            LESS_RESOLUTION,
            LESS_TERRAINS,
            LESS_OVERSIZE,
            MORE_RESOLUTION
        }

        public static void RunTests()
        {
            Test_GetBestNeighboursCombinationForGridSize();
            Test_GetNeighboursSetupForGivenResolution();
        }

        /// <summary>
        /// For resolutions 10, 20 and 30 over 30 x 60 at grid size 1, the setups are 3x6, 2x3 and
        /// 1x2 terrains with oversize 0, 600 and 0. LESS_TERRAINS then LESS_RESOLUTION scores them
        /// 1, 0 and 2, so resolution 30 wins. For 5 x 5, every option is a single terrain, ties
        /// keep index 0, and resolution 10 wins with weight 3.
        /// </summary>
        public static void Test_GetBestNeighboursCombinationForGridSize()
        {
            int nTerrainsX, nTerrainsZ, resolution;
            int[] resolutions = new int[] { 10, 20, 30 };

            GetBestNeighboursCombinationForGridSize(NeighboursCreationCriterion.LESS_TERRAINS, 
                                                    NeighboursCreationCriterion.LESS_RESOLUTION, 
                                                    resolutions, 
                                                    1, 30, 60, 
                                                    out nTerrainsX, out nTerrainsZ, out resolution);

            GetBestNeighboursCombinationForGridSize(NeighboursCreationCriterion.LESS_TERRAINS,
                                                    NeighboursCreationCriterion.LESS_RESOLUTION,
                                                    resolutions,
                                                    1, 5, 5,
                                                    out nTerrainsX, out nTerrainsZ, out resolution);
        }

        /// <summary>
        /// In the last case, 9 / 10 rounds up to one terrain per axis, and the returned oversize is
        /// 100 - 81 = 19.
        /// </summary>
        public static void Test_GetNeighboursSetupForGivenResolution()
        {
            int nXTerrains, nZTerrains;

            GetNeighboursSetupForGivenResolution(1, 1, 1, 1, out nXTerrains, out nZTerrains);
            // should return 1 and 1

            GetNeighboursSetupForGivenResolution(10, 0.1f, 1, 1, out nXTerrains, out nZTerrains);
            // should return 1 and 1

            GetNeighboursSetupForGivenResolution(32, 1, 64, 64, out nXTerrains, out nZTerrains);
            // should return 2 and 2

            GetNeighboursSetupForGivenResolution(10, 1, 9, 9, out nXTerrains, out nZTerrains);
            // should return 1 and 1
        }

        /// <summary>
        /// True for samples on or beyond any edge (index &lt;= 0 or &gt;= NumSamples - 1), since
        /// edge samples are shared with the adjacent terrain.
        /// </summary>
        public static bool CanAffectNeighbours(ref DeformableTerrain.SizeDataStruct sizes, int sampleX, int sampleZ)
        {
            return (sampleX <= 0 || sampleX >= sizes.NumSamplesX - 1 || sampleZ <= 0 || sampleZ >= sizes.NumSamplesZ - 1);
        }

        /// <summary>
        /// True only for border samples on the last column or last row whose matching neighbour
        /// exists. The top-right check matters only at the far corner, and only when both the right
        /// and top neighbours are null.
        /// </summary>
        public static bool IsAffectingTopOrRightNeighbours(ref DeformableTerrain.SizeDataStruct sizes, ref DeformableTerrain.NeighbourDataStruct neighbours, int sampleX, int sampleZ)
        {
            if (!IsBorder(ref sizes, sampleX, sampleZ))
            {
                return false;
            }
            if(sampleX == sizes.NumSamplesX - 1 && neighbours.RightTerrain != null)
            {
                return true;
            }
            if(sampleZ == sizes.NumSamplesZ - 1 && neighbours.TopTerrain != null)
            {
                return true;
            }
            if (sampleX == sizes.NumSamplesX - 1 && sampleZ == sizes.NumSamplesZ - 1 && neighbours.TopRightTerrain != null)
            {
                return true;
            }
            return false;
        }

        public static bool IsInsideTerrain(ref DeformableTerrain.SizeDataStruct sizes, int sampleX, int sampleZ)
        {
            bool correctX = sampleX >= 0 && sampleX < sizes.NumSamplesX;
            bool correctZ = sampleZ >= 0 && sampleZ < sizes.NumSamplesZ;
            return (correctX && correctZ);
        }

        public static bool IsInsideTerrainNotBorders(ref DeformableTerrain.SizeDataStruct sizes, int sampleX, int sampleZ)
        {
            return IsInsideTerrain(ref sizes, sampleX, sampleZ) && !IsBorder(ref sizes, sampleX, sampleZ);
        }

        /// <summary>
        /// Checks only for equality with 0 or NumSamples - 1, so indices outside the grid are not
        /// borders.
        /// </summary>
        public static bool IsBorder(ref DeformableTerrain.SizeDataStruct sizes, int sampleX, int sampleZ)
        {
            return sampleX == 0 || sampleZ == 0 || sampleX == sizes.NumSamplesX - 1 || sampleZ == sizes.NumSamplesZ - 1;
        }

        public static bool IsCorner(ref DeformableTerrain.SizeDataStruct sizes, int sampleX, int sampleZ)
        {
            return ((sampleX == 0 && sampleZ == 0) ||
                    (sampleX == 0 && sampleZ == sizes.NumSamplesZ - 1) ||
                    (sampleX == sizes.NumSamplesX - 1 && sampleZ == sizes.NumSamplesZ - 1) ||
                    (sampleX == sizes.NumSamplesX - 1 && sampleZ == 0)
                    );
        }
        
        /*Si sampleX o sampleZ están fuera del rango del terreno, se devuelve el terreno correcto en neighbour,
         * junto a unos sampleX/sampleZ "modificados" para que sigan un patrón lógico.
         * */
        public static bool GetNeighbourFromSample(ref DeformableTerrain.SizeDataStruct sizes, ref DeformableTerrain.NeighbourDataStruct neighbours, ref int sampleX, ref int sampleZ, out DeformableTerrain neighbour)
        {
            // Returns false with a null neighbour for indices inside this terrain. Any outside
            // index falls into exactly one of the eight regions below, and the matching slot of
            // neighbours, which may itself be null, is returned along with true.
            neighbour = null;
            bool insideY = sampleX >= 0 && sampleX < sizes.NumSamplesX;
            bool insideZ = sampleZ >= 0 && sampleZ < sizes.NumSamplesZ;

            if (insideY && insideZ)
            {
                return false;
            }
            else if (insideZ && sampleX < 0)
            {
                neighbour = neighbours.LeftTerrain;
            }
            else if (insideZ && sampleX >= sizes.NumSamplesX)
            {
                neighbour = neighbours.RightTerrain;
            }
            else if (insideY && sampleZ < 0)
            {
                neighbour = neighbours.BottomTerrain;
            }
            else if (insideY && sampleZ >= sizes.NumSamplesZ)
            {
                neighbour = neighbours.TopTerrain;
            }
            else if (sampleX < 0 && sampleZ < 0)
            {
                neighbour = neighbours.BottomLeftTerrain;
            }
            else if (sampleX >= sizes.NumSamplesX && sampleZ < 0)
            {
                neighbour = neighbours.BottomRightTerrain;
            }
            else if (sampleX < 0 && sampleZ >= sizes.NumSamplesZ)
            {
                neighbour = neighbours.TopLeftTerrain;
            }
            else if (sampleX >= sizes.NumSamplesX && sampleZ >= sizes.NumSamplesZ)
            {
                neighbour = neighbours.TopRightTerrain;
            }

            //adjust sampleX and sampleZ for neighbours.
            if (sampleX >= sizes.NumSamplesX)
            {
                // Shifts by NumSamples - 1 because the edge sample is shared. With 33 samples, x =
                // 33 becomes 1 on the right terrain and x = -1 becomes 31 on the left. Indices
                // more than one terrain away are shifted only once and stay out of range.
                sampleX -= sizes.NumSamplesX - 1;
            }
            else if (sampleX < 0)
            {
                sampleX += sizes.NumSamplesX - 1;
            }
            if (sampleZ >= sizes.NumSamplesZ)
            {
                sampleZ -= sizes.NumSamplesZ - 1;
            }
            else if (sampleZ < 0)
            {
                sampleZ += sizes.NumSamplesZ - 1;
            }

            return true;
        }

        /// <summary>
        /// Up to four terrains holding the same point: terrain is this one, terrain1 the left or
        /// right neighbour, terrain2 the bottom or top one, and terrain3 the diagonal one, each
        /// with its own sample index. Unused slots stay null with index 0.
        /// </summary>
        public struct AffectedNeighbours
        {
            public DeformableTerrain terrain;
            public DeformableTerrain terrain1;
            public DeformableTerrain terrain2;
            public DeformableTerrain terrain3;
            public int sampleX;
            public int sampleZ;
            public int sample1X;
            public int sample1Z;
            public int sample2X;
            public int sample2Z;
            public int sample3X;
            public int sample3Z;
        }

        /// <summary>
        /// Fills the slots for a sample on or beyond an edge. With 33 samples per side, sample (32,
        /// 32) gives this terrain at (32, 32), the right one at (0, 32), the top one at (32, 0) and
        /// the top-right one at (0, 0). A sample outside this terrain leaves the terrain field
        /// null.
        /// </summary>
        public static AffectedNeighbours GetAffectedNeighbours(DeformableTerrain terrain, ref DeformableTerrain.SizeDataStruct sizes, ref DeformableTerrain.NeighbourDataStruct neighbours, int sampleX, int sampleZ)
        {
            AffectedNeighbours result = new AffectedNeighbours();
            bool insideY = sampleX >= 0 && sampleX < sizes.NumSamplesX;

            if (IsInsideTerrain(ref sizes, sampleX, sampleZ))
            {
                result.terrain = terrain;
                result.sampleX = sampleX;
                result.sampleZ = sampleZ;
            }

            // terrain 1

            if (sampleZ >= 0 && sampleZ < sizes.NumSamplesZ)
            {
                // The horizontal neighbour is considered only when Z is in range. A sample on the
                // left edge (x = 0) maps to the left terrain's last column, NumSamplesX - 1.
                if (sampleX <= 0)
                {
                    result.terrain1 = neighbours.LeftTerrain;
                    result.sample1X = sampleX + sizes.NumSamplesX - 1;
                    result.sample1Z = sampleZ;
                }
                else if (sampleX >= sizes.NumSamplesX - 1)
                {
                    result.terrain1 = neighbours.RightTerrain;
                    result.sample1X = sampleX - (sizes.NumSamplesX - 1);
                    result.sample1Z = sampleZ;
                }
            }

            // terrain 2
            
            if (insideY)
            {
                // The vertical neighbour needs X in range; with 33 samples, z = 32 maps to z = 0
                // on the top terrain.
                if (sampleZ <= 0)
                {
                    result.terrain2 = neighbours.BottomTerrain;
                    result.sample2X = sampleX;
                    result.sample2Z = sampleZ + sizes.NumSamplesZ - 1;
                }
                else if (sampleZ >= sizes.NumSamplesZ - 1)
                {
                    result.terrain2 = neighbours.TopTerrain;
                    result.sample2X = sampleX;
                    result.sample2Z = sampleZ - (sizes.NumSamplesZ - 1);
                }
            }

            // terrain 3

            if (sampleX <= 0 && sampleZ <= 0)
            {
                // A diagonal neighbour applies only when both indices are on or beyond an edge,
                // and the first matching branch wins.
                result.terrain3 = neighbours.BottomLeftTerrain;
                result.sample3X = sampleX + sizes.NumSamplesX - 1;
                result.sample3Z = sampleZ + sizes.NumSamplesZ - 1;
            }
            else if (sampleX >= sizes.NumSamplesX - 1 && sampleZ <= 0)
            {
                result.terrain3 = neighbours.BottomRightTerrain;
                result.sample3X = sampleX - (sizes.NumSamplesX - 1);
                result.sample3Z = sampleZ + sizes.NumSamplesZ - 1;
            }
            else if (sampleX <= 0 && sampleZ >= sizes.NumSamplesZ - 1)
            {
                result.terrain3 = neighbours.TopLeftTerrain;
                result.sample3X = sampleX + sizes.NumSamplesX - 1;
                result.sample3Z = sampleZ - (sizes.NumSamplesZ - 1);
            }
            else if (sampleX >= sizes.NumSamplesX - 1 && sampleZ >= sizes.NumSamplesZ - 1)
            {
                result.terrain3 = neighbours.TopRightTerrain;
                result.sample3X = sampleX - (sizes.NumSamplesX - 1);
                result.sample3Z = sampleZ - (sizes.NumSamplesZ - 1);
            }

            return result;
        }

        /** This method is used to determine the ideal gridSize and nTerrains needed to cover the desired ground, with a constraint on a desired gridSize.
         * It basically createsd a matrix for each possible resolution, calculates the number of terrains with resolution * gridSize, and keeps the terrain
         * with least oversize grid.
         * @param criterion Will return the setup with priority on this criteaerion.
        */
        public static void GetBestNeighboursCombinationForGridSize(NeighboursCreationCriterion criterion, NeighboursCreationCriterion criterion2, int[] resolutions, float gridSize, float sizeX, float sizeZ,
            out int nTerrainsX, out int nTerrainsZ, out int resolution)
        {
            // Each resolution is evaluated once and then scored. The primary criterion's winner
            // gets 2 points and the secondary's gets 1. The highest total wins, and ties keep the
            // lowest index.
            int[] terrainsX = new int[resolutions.Length];
            int[] terrainsZ = new int[resolutions.Length];
            float[] oversizes = new float[resolutions.Length];
            int[] weights = new int[resolutions.Length];
            int lessOversizeIdx = 0;
            int lessTerrainsIdx = 0;

            for (int i = 0; i < resolutions.Length; i++)
            {
                oversizes[i] = GetNeighboursSetupForGivenResolution(resolutions[i], gridSize, sizeX, sizeZ, out terrainsX[i], out terrainsZ[i]);

                // Strict comparisons keep the earliest index on ties for least oversize and for
                // fewest terrains.
                if (i > 0 && oversizes[i] < oversizes[lessOversizeIdx])
                {
                    lessOversizeIdx = i;
                }

                if (i > 0 && terrainsX[i] * terrainsZ[i] < terrainsX[lessTerrainsIdx] * terrainsZ[lessTerrainsIdx])
                {
                    lessTerrainsIdx = i;
                }
            }

            int lessResolutionBonus = 0;
            int lessTerrainsBonus = 0;
            int lessOversizeBonus = 0;
            int moreResolutionBonus = 0;

            // The secondary criterion earns its point only when it differs from the primary.
            // MORE_RESOLUTION as secondary to LESS_RESOLUTION, and the reverse, earn nothing.
            switch (criterion)
            {
                case NeighboursCreationCriterion.LESS_OVERSIZE:
                    lessOversizeBonus = 2;
                    moreResolutionBonus = (criterion2 == NeighboursCreationCriterion.MORE_RESOLUTION ? 1 : 0);
                    lessResolutionBonus = (criterion2 == NeighboursCreationCriterion.LESS_RESOLUTION ? 1 : 0);
                    lessTerrainsBonus = criterion2 == NeighboursCreationCriterion.LESS_TERRAINS ? 1 : 0;
                    break;
                case NeighboursCreationCriterion.LESS_RESOLUTION:
                    lessResolutionBonus = 2;
                    moreResolutionBonus = 0;
                    lessTerrainsBonus = criterion2 == NeighboursCreationCriterion.LESS_TERRAINS ? 1 : 0;
                    lessOversizeBonus = criterion2 == NeighboursCreationCriterion.LESS_OVERSIZE ? 1 : 0;
                    break;

                case NeighboursCreationCriterion.LESS_TERRAINS:
                    lessTerrainsBonus = 2;
                    moreResolutionBonus = (criterion2 == NeighboursCreationCriterion.MORE_RESOLUTION ? 1 : 0);
                    lessResolutionBonus = (criterion2 == NeighboursCreationCriterion.LESS_RESOLUTION ? 1 : 0);
                    lessOversizeBonus = criterion2 == NeighboursCreationCriterion.LESS_OVERSIZE ? 1 : 0;
                    break;
                case NeighboursCreationCriterion.MORE_RESOLUTION:
                    moreResolutionBonus = 2;
                    lessResolutionBonus = 0;
                    lessOversizeBonus = criterion2 == NeighboursCreationCriterion.LESS_OVERSIZE ? 1 : 0;
                    lessTerrainsBonus = criterion2 == NeighboursCreationCriterion.LESS_TERRAINS ? 1 : 0;
                    break;
            }

            // Index 0 is taken as the lowest resolution and the last index as the highest, so
            // resolutions must be in ascending order for these bonuses to match their names.
            // Bonuses for several criteria can land on the same index and add up. An empty array
            // throws IndexOutOfRangeException here.
            weights[0] += lessResolutionBonus;
            weights[weights.Length -1] += moreResolutionBonus;
            weights[lessOversizeIdx] += lessOversizeBonus;
            weights[lessTerrainsIdx] += lessTerrainsBonus;

            int bestIdx = 0;

            for (int i = 0; i < resolutions.Length; i++)
            {
                if (weights[i] > weights[bestIdx])
                {
                    bestIdx = i;
                }
            }

            nTerrainsX = terrainsX[bestIdx];
            nTerrainsZ = terrainsZ[bestIdx];
            resolution = resolutions[bestIdx];
        }

        /// <summary>
        /// Covers sizeX by sizeZ with square terrains of side resolution × gridSize, rounding each
        /// count up, and returns the covered area minus the requested area. For resolution 20, grid
        /// 1 and 30 x 60, 2 x 3 terrains cover 2400, so the oversize is 600.
        /// </summary>
        public static float GetNeighboursSetupForGivenResolution(int resolution, float gridSize, float sizeX, float sizeZ, out int nTerrainsX, out int nTerrainsZ)
        {
            float terrainSize = resolution * gridSize;
            nTerrainsX = Mathf.CeilToInt(sizeX / terrainSize);
            nTerrainsZ = Mathf.CeilToInt(sizeZ / terrainSize);

            float area = sizeX * sizeZ;
            float volume = nTerrainsX * terrainSize * nTerrainsZ * terrainSize;
            return volume - area;
        }

        /// <summary>
        /// Samples the origin terrain at each destination heightmap point's world X/Z position,
        /// using heightmapScale.x as the spacing on both axes. Points outside the origin get height
        /// 0, and a null origin leaves the destination untouched.
        /// </summary>
        public static void TransferHeightsFromTerrain(Terrain originTerrain, Terrain destinationTerrain)
        {
            if(originTerrain == null)
            {
                return;
            }
            float originTerrainSizeX = originTerrain.terrainData.size.x;
            float originTerrainSizeZ = originTerrain.terrainData.size.z;

            Vector3 destPosition = destinationTerrain.gameObject.transform.position;
            Vector3 originPosition = originTerrain.gameObject.transform.position;

            int destinationTerrainResolution = destinationTerrain.terrainData.heightmapResolution;
            float destinationTerrainGridSize = destinationTerrain.terrainData.heightmapScale.x;
            float destinationHeight = destinationTerrain.terrainData.size.y;

            float[,] heights = new float[destinationTerrainResolution, destinationTerrainResolution];

            for (int x = 0; x < destinationTerrainResolution; x++)
            {
                for (int z = 0; z < destinationTerrainResolution; z++)
                {
                    Vector3 currentPosition = new Vector3();
                    currentPosition.x = destPosition.x + x * destinationTerrainGridSize;
                    currentPosition.z = destPosition.z + z * destinationTerrainGridSize;

                    // Positions are turned into 0-1 fractions of the origin's size, which
                    // GetInterpolatedHeight takes. Its world-unit result is divided by the
                    // destination's size.y to get the 0-1 value SetHeights expects.
                    if (IsPositionOverTerrain(originTerrain, currentPosition))
                    {
                        //get percentages
                        float percentageX = (currentPosition.x - originPosition.x) / originTerrainSizeX;
                        float percentageZ = (currentPosition.z - originPosition.z) / originTerrainSizeZ;
                        //get interpolated height
                        heights[z, x] = originTerrain.terrainData.GetInterpolatedHeight(percentageX, percentageZ) / destinationHeight;
                    }
                    else
                    {
                        // Heights are stored as [z, x] because Unity heightmap arrays take the row
                        // (Z) first.
                        heights[z, x] = 0;
                    }
                }
            }
            // SetHeights at (0, 0) with a heightmapResolution-square array replaces the whole
            // destination heightmap.
            destinationTerrain.terrainData.SetHeights(0, 0, heights);
        }

        /// <summary>
        /// Returns True if a given World position is Inside a Terrain. It only checks X/Z Axis, not Y.
        /// </summary>
        /// <param name="terrain">The Target Terrain</param>
        /// <param name="pos">The World Position</param>
        /// <returns>True if position is over the terrain</returns>
        private static bool IsPositionOverTerrain(Terrain terrain, Vector3 pos)
        {
            // Bounds are inclusive, so a point exactly on the far edge counts as over the terrain.
            Vector3 terrainPos = terrain.gameObject.transform.position;
            return   pos.x >= terrainPos.x 
                       && pos.x <= terrainPos.x + terrain.terrainData.size.x 
                       && pos.z >= terrainPos.z 
                       && pos.z <= terrainPos.z + terrain.terrainData.size.z;
        }
    }
}
