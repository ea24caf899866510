/*
 * Records a single flag as one byte, written by BinaryWriter.Write(bool) and read back with
 * ReadBoolean. Equals compares the Status flags directly.
 */
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayBoolData : ReplayBaseData
    {
        public bool Status { get; private set; }

        /// <summary>
        /// Status stays false until Read or the other constructor sets it.
        /// </summary>
        public ReplayBoolData()
        { }

        public ReplayBoolData(bool status)
        {
            Status = status;
        }

        public override void Read(BinaryReader reader)
        {
            Status = reader.ReadBoolean();
        }

        public override void Write(BinaryWriter writer)
        {
            writer.Write(Status);
        }

        public override bool Equals(object obj)
        {
            return (obj as ReplayBoolData).Status == Status;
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
