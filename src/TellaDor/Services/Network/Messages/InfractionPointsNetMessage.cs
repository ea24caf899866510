/*
 * Sends a security score and an efficiency score. Both are set by the two-argument constructor or
 * by AddData and sent as two 16-bit integers in that order.
 */
using UnityEngine.Networking;
using VehicleDynamics;

namespace TellaDor.Services.Network.Messages
{
    public class InfractionPointsNetMessage : BaseNetMessage
    {
        public int SecurityPoints { get; private set; }
        public int EfficiencyPoints { get; private set; }

        public InfractionPointsNetMessage()
        { }

        public InfractionPointsNetMessage(int securityMaxPoints, int efficiencyMaxPoints)
        {
            SecurityPoints = securityMaxPoints;
            EfficiencyPoints = efficiencyMaxPoints;
        }

        /// <summary>
        /// Overwrites both scores, so the same instance can be reused for a new report.
        /// </summary>
        public void AddData(int securityPoints, int efficiencyPoints)
        {
            SecurityPoints = securityPoints;
            EfficiencyPoints = efficiencyPoints;
        }
     

        public override void Serialize(NetworkWriter writer)
        {
            // The short casts wrap values outside -32768 to 32767. For example, 40000 would arrive
            // as -25536.
            writer.Write((short) SecurityPoints);
            writer.Write((short) EfficiencyPoints);
        }

        public override void Deserialize(NetworkReader reader)
        {
            SecurityPoints = reader.ReadInt16();
            EfficiencyPoints = reader.ReadInt16();

        }
    }
}
