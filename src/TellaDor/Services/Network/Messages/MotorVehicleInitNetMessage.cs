/*
 * Sends the data to set up a motor vehicle on the receiver. The wire layout is the vehicle's
 * network id, its graphic object's network id, a menu key string, a breakdown count, and that many
 * breakdown Ids as 32-bit ints. The count is kept separately from the list in Length.
 */
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Linq;
using VehicleDynamics.Breakdown;


namespace TellaDor.Services.Network.Messages
{
    public class MotorVehicleInitNetMessage : BaseNetMessage
    {
        public NetworkInstanceId InstanceId { get; private set; }
        public NetworkInstanceId InstanceGraphicId { get; private set; }
        public string MenuKey { get; private set; }
        public List<Id> VehicleBreakdownsList;
        /// <summary>
        /// Serialize writes exactly Length entries, so VehicleBreakdownsList must hold at least
        /// that many.
        /// </summary>
        public int Length;

        public MotorVehicleInitNetMessage()
        { }

        public MotorVehicleInitNetMessage(NetworkInstanceId instanceId, NetworkInstanceId netGraphicId, string menuKey, int length, List<Id> vehicleBreakdowns)
        {
            InstanceId = instanceId;
            InstanceGraphicId = netGraphicId;
            MenuKey = menuKey;
            VehicleBreakdownsList = vehicleBreakdowns;
            Length = length;
        }

        public override void Deserialize(NetworkReader reader)
        {
            InstanceId = reader.ReadNetworkId();
            InstanceGraphicId = reader.ReadNetworkId();
            MenuKey = reader.ReadString();
            Length = reader.ReadInt32();
            // Each Id takes four bytes, so the count is checked against the bytes left before
            // allocating. Example: with 20 bytes remaining, a count above 5, or a negative count,
            // throws.
            if (Length < 0 || Length > (reader.Length - reader.Position) / sizeof(int))
                throw new System.IndexOutOfRangeException("Breakdown count exceeds the message size");
            Id[] piecesArray = new Id[Length];
            for (int i = 0; i < Length; i++)
            {
                // Each int is cast back to the Id enum, so both sides need the same breakdown
                // numbering.
                piecesArray[i] = (Id)reader.ReadInt32();
            }
            VehicleBreakdownsList = piecesArray.ToList();

        }
        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(InstanceId);
            writer.Write(InstanceGraphicId);
            writer.Write(MenuKey);
            writer.Write(Length);
            for (int i = 0; i < Length; i++)
            {
                writer.Write((int)VehicleBreakdownsList[i]);
            }
        }
    }
}
