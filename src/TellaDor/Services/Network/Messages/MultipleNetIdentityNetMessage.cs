/*
 * Sends a list of NetworkInstanceIds as a short count followed by each id.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class MultipleNetIdentityNetMessage : BaseNetMessage
    {
        public List<NetworkInstanceId> instancesId;

        public MultipleNetIdentityNetMessage()
        {
        }

        public MultipleNetIdentityNetMessage(List<NetworkInstanceId> otherInstances)
        {
            // Copies the caller's list, so later changes to it do not change what this message
            // sends.
            instancesId = new List<NetworkInstanceId>(otherInstances);
        }

        public override void Serialize(NetworkWriter writer)
        {
            // A list longer than 32767 entries would not keep its count through this short cast.
            writer.Write((short) instancesId.Count);
            foreach (NetworkInstanceId id in instancesId)
            {
                writer.Write(id);
            }
        }

        public override void Deserialize(NetworkReader reader)
        {
            // Starts a new list on every read, so earlier contents of a reused instance are
            // discarded.
            instancesId = new List<NetworkInstanceId>();
            var length = reader.ReadInt16();
            for (int i = 0; i < length; i++)
            {
                instancesId.Add(reader.ReadNetworkId());
            }
        }
    }
}
