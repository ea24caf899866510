/*
 * Stores an enum value as a 16-bit integer, written by BinaryWriter as two bytes and read back
 * with ReadInt16.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayEnumData : ReplayBaseData
    {
        public short Value { get; private set; }

        public ReplayEnumData()
        { }

        public ReplayEnumData(short enumValue)
        {
            Value = enumValue;
        }

        public ReplayEnumData(int enumValue)
        {
            // The int constructor narrows with an explicit cast. In an unchecked context 70000
            // becomes 4464, so values must fit in a short to survive.
            Value = (short)enumValue;
        }

        public override void Read(BinaryReader reader)
        {
            Value = reader.ReadInt16();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        public override bool Equals(object obj)
        {
            return (obj as ReplayEnumData).Value != Value ? false : true;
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
