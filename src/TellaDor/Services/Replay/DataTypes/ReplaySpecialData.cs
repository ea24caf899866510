/*
 * Two variants of the float data types that never blend: their Interpolate returns baseData
 * untouched, so playback holds the earlier sample until the next one. Serialization, storage and
 * equality come unchanged from ReplayFloatData and ReplayMultipleFloatData.
 */
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayAnimationFloatData : ReplayFloatData
    {
        public ReplayAnimationFloatData()
        { }
        public ReplayAnimationFloatData(float value) : base(value)
        {
            Value = value;
        }
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            return baseData;
        }
    }

    public class ReplayMultipleAnimationFloatData : ReplayMultipleFloatData
    {
        public ReplayMultipleAnimationFloatData()
        { }
        public ReplayMultipleAnimationFloatData(int count) : base(count)
        { }
        public ReplayMultipleAnimationFloatData(System.Collections.Generic.List<float> status) : base(status)
        { }
        public ReplayMultipleAnimationFloatData(params float[] values) : base(values)
        { }
        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            return baseData;
        }
    }
}
