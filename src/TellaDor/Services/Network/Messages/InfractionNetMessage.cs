using UnityEngine.Networking;
using VehicleDynamics;

namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// Message that is sent from Client to Server everytime a new infraction of student vehicle is detected
    /// and reported. Avoid sending strinfs in newmessages as much as you can, use IDs whenever possible
    /// </summary>
    public class InfractionNetMessage : BaseNetMessage
    {
        public InfractionNetData Data { get; set; }

        public InfractionNetMessage()
        {
            Data = new InfractionNetData();
        }

        ~InfractionNetMessage()
        {
            Data = null;
        }

        /// <summary>
        /// Overwrites every field of Data. Call it before sending.
        /// </summary>
        public void AddData(int infId, int catId, string loc, float time, int points)
        {
            Data.infractionId = infId;
            Data.categoryId = catId;
            Data.locution = loc;
            Data.time = time;
            Data.points = points;
        }

        /// <summary>
        /// Ids and points are narrowed to short, so only values within -32768..32767 arrive
        /// unchanged. Time stays a full float.
        /// </summary>
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short) Data.infractionId);
            writer.Write((short) Data.categoryId);
            writer.Write(Data.locution);
            writer.Write(Data.time);
            writer.Write((short) Data.points);
        }

        /// <summary>
        /// Fills the Data object created by the constructor, in the same order Serialize writes it.
        /// </summary>
        public override void Deserialize(NetworkReader reader)
        {
            Data.infractionId = reader.ReadInt16();
            Data.categoryId = reader.ReadInt16();
            Data.locution = reader.ReadString();
            Data.time = reader.ReadSingle();
            Data.points = reader.ReadInt16();
        }
    }
}
