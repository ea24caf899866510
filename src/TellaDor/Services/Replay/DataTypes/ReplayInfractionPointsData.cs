/*
 * Stores the running security and efficiency point totals as a replay record. It is built from an
 * InfractionPointsData, from another record, or from two explicit ints. The stream form is just
 * the two totals as consecutive 16-bit integers, security first, and Read and Write keep that same
 * order.
 */
using TellaDor.Services.Infraction;
using System.IO;

namespace TellaDor.Services.Replay.DataTypes
{
    public class ReplayInfractionPointsData : ReplayBaseData
    {
        public int CurrentSecurityPoints { get; private set; }
        public int CurrentEfficiencyPoints { get; private set; }

        public ReplayInfractionPointsData() { } 

        public ReplayInfractionPointsData(ReplayInfractionPointsData replayInfractionPointsData)
        {
            this.CurrentSecurityPoints = replayInfractionPointsData.CurrentSecurityPoints;
            this.CurrentEfficiencyPoints = replayInfractionPointsData.CurrentEfficiencyPoints;
        }

        public ReplayInfractionPointsData(InfractionPointsData infractionEventData)
        {
            this.CurrentSecurityPoints = infractionEventData.CurrentSecurityPoints;
            this.CurrentEfficiencyPoints = infractionEventData.CurrentEfficiencyPoints;
        }        

        public ReplayInfractionPointsData(int currentSecurityPoints, int currentEfficiencyPoints)
        {
            this.CurrentSecurityPoints = currentSecurityPoints;
            this.CurrentEfficiencyPoints = currentEfficiencyPoints;
        }

        public override void Read(BinaryReader reader)
        {
            // Reads must follow Write's order: security points, then efficiency points.
            CurrentSecurityPoints = reader.ReadInt16();
            CurrentEfficiencyPoints = reader.ReadInt16();
        }

        public override void Write(BinaryWriter writer)
        {
            // Narrowing to short means totals outside -32768..32767 change on the round trip;
            // 40000 is stored as -25536 and read back as -25536.
            writer.Write((short)CurrentSecurityPoints);
            writer.Write((short)CurrentEfficiencyPoints);
        }

        public override void Clear()
        {

        }

        /// <summary>
        /// Equality depends only on the two totals, compared exactly.
        /// </summary>
        public override bool Equals(object obj)
        {
            ReplayInfractionPointsData iData = obj as ReplayInfractionPointsData;
            if (iData.CurrentSecurityPoints != this.CurrentSecurityPoints)
                return false;
            if (iData.CurrentEfficiencyPoints != this.CurrentEfficiencyPoints)
                return false;

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
