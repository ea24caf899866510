/*
 * Serializable plain record of twenty float settings for excavator swing, boom, arm, auto-level
 * and bucket motion. It holds values only, with no logic, defaults or range checks, so the code
 * that fills or reads it decides units and valid ranges.
 */
using System;

namespace FENVENIA.PerformanceDebugger.Windows
{
    [Serializable]
    public class ExcavatorDynamicsSettings
    {
        public float swingRevolutionTime;
        public float swingAccelerationTime;
        public float swingDecelerationTime;
        public float boomContractSpeed;
        public float boomExtendSpeed;
        public float boomAccelerationTime;
        public float boomDecelerationTime;
        public float armContractSpeed;
        public float armExtendSpeed;
        public float armAcceleration;
        public float armDeceleration;
        public float autoLevelSpeed;
        public float bucketContractSpeed;
        public float bucketExtendSpeed;
        public float bucketAcceleration;
        public float bucketDeceleration;
        public float openBucketSpeed;
        public float closeBucketSpeed;
        public float openingBucketAcceleration;
        public float openingBucketDeceleration;
    }
}
