/*
 * Abstract base for every value type recorded in a replay. Each subclass serializes itself with
 * Read and Write, compares by value, and may blend two samples in Interpolate.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public abstract class ReplayBaseData
    {
        /// <summary>
        /// Frame gap above which subclasses that check it stop blending.
        /// </summary>
        protected int interpolationLimit = 120;

        public virtual ReplayBaseData Interpolate(ReplayBaseData baseData, ReplayBaseData nextData, float time, int frameDistance)
        {
            // By default the earlier sample is kept, so values step from one sample to the next
            // instead of blending.
            return baseData;
        }

        public abstract void Read(BinaryReader reader);

        public abstract void Write(BinaryWriter writer);
        
        public abstract void Clear();

        public abstract override bool Equals(object obj);

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
