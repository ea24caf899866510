/*
 * Tracks a void ratio for each terrain sample and turns physics contacts into compaction that
 * lowers heights and shrinks that ratio. OnContact spreads each contact's downward travel over the
 * four surrounding samples. It keeps only the deepest value per sample in a scratch grid and a
 * dirty list, then calls CompactSample once for each touched sample. CompactSample limits the
 * reduction to the free space in the top compaction layer, applies it through the terrain's set
 * operation, and stores the ratio that CalculateNewVoidRatio derives from the height change. The
 * scratch grid and dirty list are returned to zero at the end of each OnContact call.
 */
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public class Compactor
    {
        DeformableTerrain _terrain;
        DeformableTerrain.SizeDataStruct _terrainSizeData;
        /// <summary>
        /// Void ratio per sample, indexed [x, z] over the terrain's sample grid. SetVoidRatio keeps
        /// stored values between 0 and the terrain's maximumVoidRatio.
        /// </summary>
        float[,] _voidRatios;

        /// <summary>
        /// Deepest indent per sample seen in the current contact pass. A value of 0 marks a sample
        /// not yet in _bucketingListOfDirtySamples, which is why OnContact zeroes each entry after
        /// use.
        /// </summary>
        float[,] _bucketingBestContacts;
        Vector2[] _bucketingListOfDirtySamples;
        /// <summary>
        /// Number of valid entries at the front of _bucketingListOfDirtySamples; it is reset to 0
        /// after each pass.
        /// </summary>
        int _bucketingSampleCounter;

        /// <summary>
        /// These operation and data objects are reused for every call. The data's sample and value
        /// fields are overwritten before each use.
        /// </summary>
        ITerrainSetOperation heightOffsetOperation = new DeformableTerrain.SetHeightOffsetOperation();
        TerrainSetOperationData heightOffsetOpData = new TerrainSetOperationData(0, 0, 0, false, DeformableTerrain.SampleStatus.None, false);
        ITerrainSetOperation compactionOperation = new DeformableTerrain.SetVoidRatioOperation();
        TerrainSetOperationData compactionOpData = new TerrainSetOperationData(0, 0, 0, false, DeformableTerrain.SampleStatus.None, false);


        public Compactor(DeformableTerrain terrain, float initialVoidRatio)
        {
            _terrain = terrain;
            _terrainSizeData = terrain.SizeData;
            _voidRatios = new float[_terrainSizeData.NumSamplesX, _terrainSizeData.NumSamplesZ];

            for (int x = 0; x < _terrainSizeData.NumSamplesX; x++)
            {
                for (int z = 0; z < _terrainSizeData.NumSamplesZ; z++)
                {
                    _voidRatios[x, z] = initialVoidRatio;
                }
            }

            // Every entry must start at 0, because StoreBestContact treats a value of 0 or less as
            // a sample not yet in the dirty list.
            _bucketingBestContacts = new float[_terrainSizeData.NumSamplesX, _terrainSizeData.NumSamplesZ];
            for (int x = 0; x < _terrainSizeData.NumSamplesX; x++)
            {
                for (int z = 0; z < _terrainSizeData.NumSamplesZ; z++)
                {
                    _bucketingBestContacts[x, z] = 0;
                }
            }

            // This is a list of samples touched in one contact pass, with an initial capacity. The
            // code adds up to four entries per contact point and grows the list when it is full.
            _bucketingListOfDirtySamples = new Vector2[100];
            for (int i = 0; i < 100; i++)
            {
                _bucketingListOfDirtySamples[i] = Vector2.zero;
            }
        }

        public float GetVoidRatio(int x, int z)
        {
            return _voidRatios[x, z];
        }

        /// <summary>
        /// Clamps to [0, maximumVoidRatio]. For example, with a maximum of 0.8, -0.1 is stored as 0
        /// and 1.2 as 0.8.
        /// </summary>
        public void SetVoidRatio(int x, int z, float newVal)
        {
            if (newVal < 0)
            {
                newVal = 0;
            }
            if (newVal > _terrain.maximumVoidRatio)
            {
                newVal = _terrain.maximumVoidRatio;
            }
            _voidRatios[x, z] = newVal;
        }

        public void OnContact(TerrainModifier modifier, Collision collision)
        {
            if (collision.contactCount <= 0)
            {
                return;
            }

            ContactPoint[] contacts = new ContactPoint[collision.contactCount];
            collision.GetContacts(contacts);
            Vector3 vel = modifier.Velocity;
            // Downward travel during one physics step. A velocity of y = -2 with a fixed step of
            // 0.02 gives 0.04, while upward motion gives a negative value.
            float distance = -(vel.y * Time.fixedDeltaTime);

            // Small positive travel is raised to minimumDistanceOnContact so that slow contacts
            // still leave a mark. Zero or negative travel is left alone and becomes 0 on the next
            // line.
            if (distance > 0 && distance < _terrain.minimumDistanceOnContact)
            {
                distance = _terrain.minimumDistanceOnContact;
            }

            float distanceOffset = Mathf.Max(distance, 0);

            foreach (ContactPoint contact in contacts)
            {
                // Scales the indent by how closely the motion direction lines up with the contact
                // normal. Negative alignments count as 0, so those contacts store nothing.
                float dotProduct = Mathf.Max(Vector3.Dot(vel.normalized, contact.normal), 0);
                float indentDepth = distanceOffset * dotProduct;

                int sampleX, sampleZ;
                float percentageX, percentageZ;

                MathUtils.GetBilinealInterpolationInfo(_terrain, ref _terrainSizeData, contact.point.x, contact.point.z, out sampleX, out sampleZ, out percentageX, out percentageZ);

                // Splits the indent bilinearly over the four samples around the point. With
                // percentageX 0.25, percentageZ 0.5 and indentDepth 0.04, the weights are 0.375,
                // 0.125, 0.125 and 0.375, giving 0.015, 0.005, 0.005 and 0.015.
                StoreBestContact(sampleX, sampleZ, indentDepth * (1 - percentageX) * (1 - percentageZ));
                StoreBestContact(sampleX + 1, sampleZ, indentDepth * (percentageX) * (1 - percentageZ));
                StoreBestContact(sampleX + 1, sampleZ + 1, indentDepth * (percentageX) * (percentageZ));
                StoreBestContact(sampleX, sampleZ + 1, indentDepth * (1 - percentageX) * (percentageZ));
            }

            // Applies each touched sample once with its deepest indent, then clears its grid entry
            // and list slot so the next pass starts from zeros.
            for (int i = 0; i < _bucketingSampleCounter; i++)
            {
                Vector2 sampleInfo = _bucketingListOfDirtySamples[i];
                CompactSample((int)sampleInfo.x, (int)sampleInfo.y, _bucketingBestContacts[(int)sampleInfo.x, (int)sampleInfo.y]);
                _bucketingListOfDirtySamples[i] = Vector2.zero;
                _bucketingBestContacts[(int)sampleInfo.x, (int)sampleInfo.y] = 0;
            }
            _bucketingSampleCounter = 0;
        }

        /// <summary>
        /// Records heightOffset for a sample only if it beats the value already stored in this
        /// pass. Overlapping contacts therefore keep the maximum rather than adding up.
        /// </summary>
        private void StoreBestContact(int sampleX, int sampleZ, float heightOffset)
        {
            // Skips negligible offsets, samples outside this terrain, and samples with no void
            // space left to compact.
            if (heightOffset < 0.00001f)
            {
                return;
            }
            if (sampleX < 0 || sampleX >= _terrainSizeData.NumSamplesX || sampleZ < 0 || sampleZ >= _terrainSizeData.NumSamplesZ)
            {
                return;
            }
            if (GetVoidRatio(sampleX, sampleZ) < 0.00001f)
            {
                return;
            }
            if (_bucketingBestContacts[sampleX, sampleZ] < heightOffset)
            {
                // A stored value of 0 or less means this is the first touch in the pass, so the
                // sample is appended to the dirty list. The list doubles its capacity when full:
                // 100, then 200, 400 and so on.
                if (_bucketingBestContacts[sampleX, sampleZ] <= 0)
                {
                    if (_bucketingSampleCounter >= _bucketingListOfDirtySamples.Length)
                    {
                        System.Array.Resize(ref _bucketingListOfDirtySamples, _bucketingListOfDirtySamples.Length * 2);
                    }
                    _bucketingListOfDirtySamples[_bucketingSampleCounter++] = new Vector2(sampleX, sampleZ);
                }

                _bucketingBestContacts[sampleX, sampleZ] = heightOffset;
            }
        }

        /// <summary>
        /// Lowers one sample by up to heightReduction; a request of zero or less does nothing.
        /// </summary>
        public void CompactSample(int sampleX, int sampleZ, float heightReduction)
        {
            if (heightReduction <= 0)
            {
                return;
            }

            float height = _terrain.GetHeight(sampleX, sampleZ);
            float voidRatio = GetVoidRatio(sampleX, sampleZ);
            // Only the top compactionDepth of material can compact, and only its void share. With
            // height 2, compactionDepth 0.5 and void ratio 0.4, the free space is 0.2, so a
            // request of 0.3 is cut to 0.2.
            float compactionHeight = height > _terrain.compactionDepth ? _terrain.compactionDepth : height;
            float freeSpace = voidRatio * compactionHeight;
            heightReduction = heightReduction > freeSpace ? freeSpace : heightReduction;

            float newHeight = _terrain.GetNewHeight(sampleX, sampleZ);

            // Returns without running any set operation when the reduced height would still be at
            // or above the height already pending for this sample.
            if (height - heightReduction >= newHeight)
            {
                return;
            }

            heightOffsetOpData.sampleX = sampleX;
            heightOffsetOpData.sampleZ = sampleZ;
            heightOffsetOpData.value = -heightReduction;
            // heightReduction now holds the value returned by the set operation, and the new void
            // ratio is computed for the height plus that value.
            heightReduction = _terrain.ExecuteSetOperation(ref heightOffsetOperation, ref heightOffsetOpData);

            // CalculateNewVoidRatio reads this sample's current ratio from the terrain's
            // compactor, so it has to run before SetVoidRatio overwrites that ratio.
            float newVoidRatio = CalculateNewVoidRatio(_terrain, sampleX, sampleZ, height, height - -heightReduction);
            SetVoidRatio(sampleX, sampleZ, newVoidRatio);
        }

        /// <summary>
        /// Computes the void ratio of the top compactionDepth layer after a sample moves from
        /// oldHeight to newHeight. It works in volumes from GetSampleVolume and reads the previous
        /// ratio from the terrain's _compactor.
        /// </summary>
        public static float CalculateNewVoidRatio(DeformableTerrain terrain, int sampleX, int sampleZ, float oldHeight, float newHeight)
        {
            if (newHeight < 0)
            {
                newHeight = 0;
            }

            float heightChange = newHeight - oldHeight;

            float diffVolume = terrain.GetSampleVolume(sampleX, sampleZ, heightChange < 0 ? -heightChange : heightChange);

            // calculates the total volume and void ratio to add/remove
            float compactionVolume = terrain.GetSampleVolume(sampleX, sampleZ, terrain.compactionDepth);
            float prevVoidRatio = terrain._compactor.GetVoidRatio(sampleX, sampleZ);
            float prevFreeSpace = compactionVolume * prevVoidRatio;

            // Growth adds the new volume at growVoidRatio and removes the same volume at the
            // previous ratio.
            if (heightChange >= 0) // growing up
            {
                prevFreeSpace += terrain.growVoidRatio * diffVolume;
                prevFreeSpace -= prevVoidRatio * diffVolume; // free grow space after growing
            }
            else // compaction
            {
                // Compaction removes the changed volume minus its void share. With
                // compactionVolume 1, previous ratio 0.5 and diffVolume 0.2, free space becomes
                // 0.5 - 0.2 + 0.1 = 0.4, a new ratio of 0.4. Tiny leftovers are snapped to 0.
                prevFreeSpace -= diffVolume;
                prevFreeSpace += prevVoidRatio * diffVolume;

                if (prevFreeSpace < 0.000001f)
                {
                    prevFreeSpace = 0;
                }
            }

            float newVoidRatio = prevFreeSpace / compactionVolume;

            // Only the upper bound is applied here; SetVoidRatio also clamps negative values to 0.
            if (newVoidRatio > terrain.maximumVoidRatio)
            {
                newVoidRatio = terrain.maximumVoidRatio;
            }

            return newVoidRatio;
        }
    }
}
