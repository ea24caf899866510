/*
 * Wraps a single int as a replay record whose stream form is one 32-bit value, so Read and Write
 * round-trip every int exactly; equality compares only Value.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayIntData : ReplayBaseData
    {
        public int Value;

        public ReplayIntData() { }

        public ReplayIntData(int value)
        {
            this.Value = value;
        }

        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadInt32();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        {
            return (obj as ReplayIntData).Value.Equals(Value);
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
