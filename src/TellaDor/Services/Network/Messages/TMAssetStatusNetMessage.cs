/*
 * Sends the on/off status of a set of assets. The wire layout is a short count followed by a
 * (network id, boolean) pair per entry. TMAssetData holds one such pair.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class TMAssetStatusNetMessage : BaseNetMessage
    {
        public List<TMAssetData> AssetDataList { get; private set; }
        /// <summary>
        /// Captured from the list at construction. Serialize writes this count but iterates the
        /// whole list, so the list must not change size in between.
        /// </summary>
        private int length;

        public TMAssetStatusNetMessage(List<TMAssetData> assetData)
        {
            AssetDataList = assetData;
            length = assetData.Count;
        }

        public TMAssetStatusNetMessage()
        {
        }

        public override void Deserialize(NetworkReader reader)
        {
            length = reader.ReadInt16();
            // A new list is built on every read, replacing any earlier AssetDataList.
            List<TMAssetData> assetData = new List<TMAssetData>();

            for (int i = 0; i < length; i++)
            {
                TMAssetData data = new TMAssetData();
                data.assetId = reader.ReadNetworkId();
                data.status = reader.ReadBoolean();
                assetData.Add(data);
            }

            AssetDataList = assetData;
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short) length);
            foreach (TMAssetData data in AssetDataList)
            {
                writer.Write(data.assetId);
                writer.Write(data.status);
            }
        }
    }

    /// <summary>
    /// One asset's network id and its boolean status, as sent per entry.
    /// </summary>
    public class TMAssetData
    {
        public NetworkInstanceId assetId;
        public bool status;
    }
}
