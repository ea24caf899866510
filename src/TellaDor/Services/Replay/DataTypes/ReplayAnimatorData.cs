/*
 * Holds one animator sample, a speed value and a playing flag, for the replay stream. Read and
 * Write use the same field order, float then bool, so each record is five bytes. Equals compares
 * the float within MathUtils.AreEquals tolerance and the flag exactly.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayAnimatorData : ReplayBaseData
    {
        public float Velocity { get; private set; }

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Leaves Velocity at 0 and IsPlaying false until Read fills them from the stream.
        /// </summary>
        public ReplayAnimatorData()
        { }

        public ReplayAnimatorData(float velocity, bool isPlaying)
        {
            Velocity = velocity;
            IsPlaying = isPlaying;
        }

        public override void Read(BinaryReader reader)
        {
            Velocity = reader.ReadSingle();
            IsPlaying = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Velocity);
            writer.Write(IsPlaying);
        }

        public override bool Equals(object obj)
        {
            ReplayAnimatorData castObj = obj as ReplayAnimatorData;

            if (!MathUtils.AreEquals(Velocity, castObj.Velocity))
            {
                return false;
            }

            if (IsPlaying != castObj.IsPlaying)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override void Clear()
        {
        }
    }
}
