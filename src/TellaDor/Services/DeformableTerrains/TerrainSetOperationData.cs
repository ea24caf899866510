/*
 * Argument bundle passed by ref to the terrain's ITerrainSetOperation calls: a target sample, a
 * value with its normalized flag, and a status flag with its new state. Height operations read the
 * value fields and status operations use the flag pair.
 */
namespace TellaDor.Services.DeformableTerrains
{
    public struct TerrainSetOperationData
    {
        /// <summary>
        /// A height operation, which leaves the sample's status alone.
        /// </summary>
        public TerrainSetOperationData(int _sampleX, int _sampleZ, float _value, bool _normalized)
            : this(_sampleX, _sampleZ, _value, _normalized, default(DeformableTerrain.SampleStatus), false)
        {
        }

        public TerrainSetOperationData(int _sampleX, int _sampleZ, float _value, bool _normalized, DeformableTerrain.SampleStatus _statusFlag, bool _newStatus)
        {
            sampleX = _sampleX;
            sampleZ = _sampleZ;
            value = _value;
            normalized = _normalized;
            statusFlag = _statusFlag;
            newStatus = _newStatus;
        }

        public int sampleX;
        public int sampleZ;

        public DeformableTerrain.SampleStatus statusFlag;
        public bool newStatus;

        public float value;
        public bool normalized;
    }
}
