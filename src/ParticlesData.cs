/*
 * Bundles compressed transform records, position correctors and one time stamp; the finalizer only
 * clears these fields.
 */
using UnityEngine;
public class ParticlesData {
    public TransformDataCompressor.CompressedTransformsData[] transformsData;
    public TransformDataCompressor.PositionTransformDataCorrector[] positionCorrector;
    public float timeStamp;

    ~ParticlesData()
    {
        transformsData = null;
        positionCorrector = null;
        timeStamp = 0;
    }
}
