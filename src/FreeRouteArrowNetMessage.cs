/*
 * Network message carrying an arrow's network id, a character's network id, an asset type and a
 * bicycle flag. Deserialize must read fields in exactly the order and types Serialize writes them,
 * or every later field is misread.
 */
using UnityEngine.Networking;
using RouteCreator;
using TellaDor.Services.Network.Messages;

public class FreeRouteArrowNetMessage : BaseNetMessage
{
    public NetworkInstanceId arrowNetInstanceId;
    public NetworkInstanceId charNetInstanceId;
    public AssetType assetType;
    public bool isBycicle;

    /// <summary>
    /// Gives an empty instance for Deserialize to fill.
    /// </summary>
    public FreeRouteArrowNetMessage() { }

    public FreeRouteArrowNetMessage(NetworkInstanceId arrowNetInstanceId, NetworkInstanceId charNetInstanceId, AssetType assetType, bool isBycicle)
    {
        this.arrowNetInstanceId = arrowNetInstanceId;
        this.charNetInstanceId = charNetInstanceId;
        this.assetType = assetType;
        this.isBycicle = isBycicle;
    }

    public override void Deserialize(NetworkReader reader)
    {
        arrowNetInstanceId = reader.ReadNetworkId();
        charNetInstanceId = reader.ReadNetworkId();
        // The asset type travels as a uint and is cast back without checking that it names a
        // defined AssetType member.
        assetType = (AssetType)reader.ReadUInt32();
        isBycicle = reader.ReadBoolean();
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(arrowNetInstanceId);
        writer.Write(charNetInstanceId);
        // Written as uint to match the ReadUInt32 in Deserialize.
        writer.Write((uint)assetType);
        writer.Write(isBycicle);
    }
}
