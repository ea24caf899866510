/*
 * Sends groups of network ids: for each passenger, the passenger's id and the ids of its pieces.
 * The wire layout is a short group count, then per group a short piece count, the passenger id,
 * and that many piece ids. Counts are kept in the Length fields, not read from the list sizes.
 * Example: two passengers with 3 and 0 pieces write count 2, then (3, id, three ids) and (0, id).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class PiecesPassengersNetMessage : BaseNetMessage
    {
        public List<PiecesPassengerData> PiecesPassengersNetIds { get; private set; }
        /// <summary>
        /// Serialize writes exactly Length groups, so the list must hold at least that many
        /// entries.
        /// </summary>
        public int Length;

        public PiecesPassengersNetMessage()
        { }

        public PiecesPassengersNetMessage(List<PiecesPassengerData> piecesPassenger, int length)
        {
            PiecesPassengersNetIds = piecesPassenger;
            Length = length;
        }

        public override void Deserialize(NetworkReader reader)
        {
            Length = reader.ReadInt16();
            PiecesPassengerData[] piecesPassengers = new PiecesPassengerData[Length];

            for (int i = 0; i < Length; i++)
            {
                PiecesPassengerData piecesPassengerData = new PiecesPassengerData();
                // Read before the passenger id because Serialize writes the piece count first.
                piecesPassengerData.Length = reader.ReadInt16();
                piecesPassengerData.PassengerId = reader.ReadNetworkId();

                for (int j = 0; j < piecesPassengerData.Length; j++)
                {
                    // Add is called on the list held by the new PiecesPassengerData, so that type
                    // must supply a list instance.
                    piecesPassengerData.PiecesPassengerId.Add(reader.ReadNetworkId());
                }

                piecesPassengers[i] = piecesPassengerData;
            }
           
            PiecesPassengersNetIds = piecesPassengers.ToList();
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short)Length);
            for (int i = 0; i < Length; i++)
            {
                // Each group's Length decides how many piece ids are written, so PiecesPassengerId
                // must hold at least that many.
                writer.Write((short) PiecesPassengersNetIds[i].Length);
                writer.Write(PiecesPassengersNetIds[i].PassengerId);
                for (int j = 0; j < PiecesPassengersNetIds[i].Length; j++)
                {
                    writer.Write(PiecesPassengersNetIds[i].PiecesPassengerId[j]);
                }
            }
        }
    }
}
