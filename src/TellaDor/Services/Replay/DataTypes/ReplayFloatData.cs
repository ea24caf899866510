/*
 * Records one float as four bytes. It blends between two samples when the frames are close enough
 * and otherwise holds the earlier sample.
 */
using System.IO;
using UnityEngine;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayFloatData : ReplayBaseData
    {
        public float Value;

        public ReplayFloatData()
        { }

        public ReplayFloatData(float value)
        {
            Value = value;
        }

        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadSingle();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        { // the values must be equals with certain precision

            return MathUtils.AreEquals((obj as ReplayFloatData).Value, Value);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            // A gap above interpolationLimit (120 frames) returns baseData unchanged instead of
            // blending.
            if (frameDistance > interpolationLimit)
            {
                return base.Interpolate(baseData, nextData, time, frameDistance);
            }

            ReplayFloatData castBaseData = baseData as ReplayFloatData;
            ReplayFloatData castNextData = nextData as ReplayFloatData;

            // Mathf.Lerp clamps time to 0..1; for example, base 2, next 6 and time 0.25 give 3. A
            // new instance is returned, so both inputs are left untouched.
            var result = new ReplayFloatData(Mathf.Lerp(castBaseData.Value, castNextData.Value, time));

            return result;
        }

        public override void Clear()
        {
        }
    }
}
