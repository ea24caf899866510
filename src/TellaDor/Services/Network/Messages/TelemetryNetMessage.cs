/*
 * Sends telemetry as integer channel indices mapped to float values. Callers fill it with AddData.
 * The wire layout is a short entry count, then a (short index, float value) pair for each entry.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class TelemetryNetMessage : BaseNetMessage
    {
        private Dictionary<int, float> data;

        public TelemetryNetMessage()
        {
            data = new Dictionary<int, float>();
        }

        /**
         * Adds a new item to the message
         */
        public void AddData(int index, float value)
        {
            // The indexer overwrites an existing index, so sending the same index twice keeps only
            // the last value.
            data[index] = value;
        }

        /**
         * Gets the current data to send
         */
        public Dictionary<int, float> GetData()
        {
            // Returns the live dictionary, so changes made by the caller affect what is serialized
            // next.
            return data;
        }

        #region Network

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short) data.Count);
            for (int i = 0; i < data.Count; i++)
            {
                // Indices are narrowed to short on the wire, so only values from -32768 to 32767
                // survive.
                writer.Write((short) data.ElementAt(i).Key);
                writer.Write(data.ElementAt(i).Value);
            }
        }

        public override void Deserialize(NetworkReader reader)
        {
            short totalItems = reader.ReadInt16();
            for (int i = 0; i < totalItems; i++)
            {
                short key = reader.ReadInt16();
                float value = reader.ReadSingle();

                // Entries are merged into the existing dictionary without clearing it, so a reused
                // instance keeps indices from earlier reads.
                data[key] = value;
            }
        }

        #endregion Network
    }
}
