/*
 * Smooths slopes steeper than the terrain's slopeThreshold by moving height from a sample to its
 * lower neighbours. ErodeTerrain walks a list of samples and skips blocked ones. ErodeSample
 * measures how far each of the eight neighbours lies below the allowed drop and stores those
 * excesses in the shared 3x3 downhillSampleHeights grid. ErodeToNeighbours reads that grid to
 * raise each neighbour in proportion to its excess and sets its void ratio for the added height.
 * ErodeSample then lowers the centre by the total actually added. Because the grid is a field,
 * ErodeToNeighbours relies on ErodeSample having just filled it for the same sample.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public class Eroder
    {
        DeformableTerrain _terrain;
        DeformableTerrain.SizeDataStruct _terrainSizeData;
        float _timeCounter;
        /// <summary>
        /// Excess drop to each neighbour, indexed by offset + 1 so the centre sample sits at [1,
        /// 1]. The centre entry is never written.
        /// </summary>
        float[,] downhillSampleHeights = new float[3, 3];
        /// <summary>
        /// Reused set-operation objects; the sample coordinates and value are overwritten before
        /// each call.
        /// </summary>
        ITerrainSetOperation operation = new DeformableTerrain.SetHeightOffsetOperation();
        TerrainSetOperationData operationData = new TerrainSetOperationData(0, 0, 0, false, DeformableTerrain.SampleStatus.None, false);

        ITerrainSetOperation compactionOperation = new DeformableTerrain.SetVoidRatioOperation();
        TerrainSetOperationData compactionOpData = new TerrainSetOperationData(0, 0, 0, false, DeformableTerrain.SampleStatus.None, false);

        public Eroder(DeformableTerrain terrain)
        {
            _terrain = terrain;
            _terrainSizeData = terrain.SizeData;
        }

        /// <summary>
        /// Turns slopeThreshold in degrees into the largest height step allowed between neighbours.
        /// At 45 degrees with SampleSizeX 0.5 the limit is 0.5, and diagonal neighbours, sqrt(2)
        /// times farther away, allow about 0.707. Angles of 90 or more allow any step, so nothing
        /// erodes.
        /// </summary>
        void GetMaxHeightDifferenceWithoutErosion(out float maxHeight, out float maxHeightDiagonal)
        {
            float angle = _terrain.slopeThreshold;

            if (angle >= 90f)
            {
                maxHeight = float.MaxValue;
                maxHeightDiagonal = float.MaxValue;
            }
            else
            {
                maxHeight = Mathf.Tan(angle * Mathf.Deg2Rad) * _terrainSizeData.SampleSizeX;
                maxHeightDiagonal = maxHeight * Mathf.Sqrt(2);
            }            
        }

        /// <summary>
        /// Samples with the Blocked status set are skipped; the rest are eroded one at a time in
        /// list order.
        /// </summary>
        public void ErodeTerrain(List<DeformableTerrain.Sample> needErosionSampleList)
        {
            foreach(DeformableTerrain.Sample s in needErosionSampleList)
            {
                if (_terrain.GetSampleStatus(s.x, s.z, DeformableTerrain.SampleStatus.Blocked))
                {
                    continue;
                }

                ErodeSample(s.x, s.z);
            }
        }

        //Cambio de sample a sample, método de distribución
        public void ErodeSample(int sampleX, int sampleZ)
        {
            float sampleHeight = _terrain.GetHeight(sampleX, sampleZ);
            float maxHeightDifference = 0f;
            float maxSum = 0f;

            float maxH = 0f, maxHDiagonal = 0f;
            GetMaxHeightDifferenceWithoutErosion(out maxH, out maxHDiagonal);

            for (int x = sampleX - 1; x <= sampleX + 1; x++)
            {
                for (int z = sampleZ - 1; z <= sampleZ + 1; z++)
                {
                    if (x == sampleX && z == sampleZ)
                    {
                        continue;
                    }

                    // Only the part of the drop above the allowed step counts; neighbours level
                    // with or higher than the sample get 0.
                    float heightOffset = sampleHeight - _terrain.GetHeight(x, z);
                    float maxH_ = x == sampleX || z == sampleZ ? maxH : maxHDiagonal;
                    float newHeightOffset = heightOffset - maxH_ < 0 ? 0 : heightOffset - maxH_;
                    downhillSampleHeights[-sampleX+1 + x, -sampleZ+1 + z] = newHeightOffset;
                    maxSum += newHeightOffset;
                    maxHeightDifference = maxHeightDifference > newHeightOffset ? maxHeightDifference : newHeightOffset;
                }
            }

            // Below this excess the sample is left alone.
            if(maxHeightDifference <= 0.0001f)
            {
                return;
            }
            
            // ErodeToNeighbours returns the height actually added to the neighbours, and the
            // centre is lowered by exactly that amount.
            float heightToErode = ErodeToNeighbours(sampleX, sampleZ, maxHeightDifference, maxSum);
            operationData.sampleX = sampleX;
            operationData.sampleZ = sampleZ;
            operationData.value = -heightToErode;
            _terrain.ExecuteSetOperation(ref operation, ref operationData);
        }

        /// <summary>
        /// Raises each neighbour with a positive excess by heightToErode × (excess / sum) ×
        /// erosionSpeed. With excesses 0.3 and 0.1 and erosionSpeed 0.5, the max is 0.3 and the sum
        /// 0.4, so the neighbours gain 0.1125 and 0.0375 and 0.15 is returned.
        /// </summary>
        float ErodeToNeighbours(int sampleX, int sampleZ, float heightToErode, float sum)
        {
            float totalHeightOffset = 0f;
            for (int x = sampleX - 1; x <= sampleX + 1; x++)
            {
                for (int z = sampleZ - 1; z <= sampleZ + 1; z++)
                {
                    if (x == sampleX && z == sampleZ)
                    {
                        continue;
                    }

                    int downhillX = -sampleX + 1 + x;
                    int downhillZ = -sampleZ + 1 + z;
                    if (downhillSampleHeights[downhillX, downhillZ] > 0)
                    {
                        float multiplier = downhillSampleHeights[downhillX, downhillZ] / sum * _terrain.erosionSpeed;

                        operationData.sampleX = x;
                        operationData.sampleZ = z;
                        operationData.value = heightToErode * multiplier;
                        float newHeight = _terrain.GetNewHeight(sampleX, sampleZ);

                        float heightOffset =  _terrain.ExecuteSetOperation(ref operation, ref operationData);

                        totalHeightOffset += heightOffset;

                        // Added height also gets a void-ratio set operation with the same,
                        // non-normalized value.
                        if (heightOffset > 0)
                        {
                            compactionOpData.sampleX = x;
                            compactionOpData.sampleZ = z;
                            compactionOpData.value = heightOffset;
                            compactionOpData.normalized = false;

                            _terrain.ExecuteSetOperation(ref compactionOperation, ref compactionOpData);
                        }
                    }

                }
            }

            return totalHeightOffset;
        }

    }

}
