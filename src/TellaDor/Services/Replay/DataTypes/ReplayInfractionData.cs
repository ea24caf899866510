/*
 * Carries one infraction event as a replay record. It is filled from an InfractionEventData, by
 * copying another record, or by Read from a replay stream, and Write puts it back in the same
 * order. Every numeric field, including the float Time, travels as a 16-bit integer, and
 * LocutionKey travels as a length-prefixed BinaryWriter string. Read must therefore consume the
 * fields in exactly the order Write emits them.
 */
using TellaDor.Services.Infraction;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayInfractionData : ReplayBaseData
    {
        public InfractionId Id { get; private set; }
        public Category Category { get; private set; }
        public int Count { get; private set; }
        public string LocutionKey { get; private set; }
        public float Time { get; private set; }
        public int Points { get; private set; }

        public ReplayInfractionData() { }

        public ReplayInfractionData(ReplayInfractionData ReplayInfractionData)
        {
            this.Id = ReplayInfractionData.Id;
            this.Category = ReplayInfractionData.Category;
            this.Count = ReplayInfractionData.Count;
            this.LocutionKey = ReplayInfractionData.LocutionKey;
            this.Time = ReplayInfractionData.Time;
            this.Points = ReplayInfractionData.Points;
        }

        public ReplayInfractionData(InfractionEventData eventData)
        {
            this.Id = eventData.Id;
            this.Category = eventData.Category;
            this.Count = eventData.Count;
            this.LocutionKey = eventData.LocutionKey;
            this.Time = eventData.Time;
            this.Points = eventData.Points;
        }

        public override void Read(BinaryReader reader)
        {
            // Field order must mirror Write: Id, Category, Count, LocutionKey, Time, Points.
            Id = (InfractionId)reader.ReadInt16();
            Category = (Category)reader.ReadInt16();
            Count = reader.ReadInt16();
            LocutionKey = reader.ReadString();
            // Time comes back as a whole number because Write casts it to short; a Time of 12.7 is
            // written as 12 and read back as 12.0.
            Time = reader.ReadInt16();
            Points = reader.ReadInt16();
        }

        public override void Write(BinaryWriter writer)
        {
            // Each cast to short keeps only the low 16 bits, so Count or Points above 32767 do not
            // survive the round trip; for example, 40000 is written as -25536.
            writer.Write((short)Id);
            writer.Write((short)Category);
            writer.Write((short)Count);
            writer.Write(LocutionKey);
            writer.Write((short)Time);
            writer.Write((short)Points);
        }

        public override void Clear()
        {

        }

        /// <summary>
        /// Two records are equal when all six fields match; LocutionKey is compared by string value
        /// and Time by exact float equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayInfractionData iData = obj as ReplayInfractionData;
            if (iData.Id != this.Id)
                return false;
            if (iData.Category != this.Category)
                return false;
            if (iData.Count != this.Count)
                return false;
            if (iData.LocutionKey != this.LocutionKey)
                return false;
            if (iData.Time != this.Time)
                return false;
            if (iData.Points != this.Points)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
