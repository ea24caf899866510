/*
 * Sends the owner's current skin id on every update through a server Command that relays it to all
 * clients. Clients without authority apply the id through the mesh descriptor.
 */
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

public class VehicleSkinSync : NetAuthorityBehaviour
{
    public VehicleMeshDescriptor descriptor;

    private VehicleMeshDescriptor.Skin.Id currentSkinId;

    protected override void NetUpdate()
    {
        // Nothing is sent while the descriptor has no current skin.
        if (ObjectUtil.IsNotNull(descriptor.CurrentSkin))
        {
            CmdBroadcastSkin(descriptor.CurrentSkin.id);
        }
    }

	[Command(channel = 2)]
    private void CmdBroadcastSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        RpcSetSkin(skinId);
    }

    [ClientRpc(channel = 2)]
    private void RpcSetSkin(VehicleMeshDescriptor.Skin.Id skinId)
    {
        // The owning client already shows its own skin, so it ignores the relayed id.
        if (hasAuthority || currentSkinId == skinId)
        {
            return;
        }

        descriptor.SetSkinById(skinId);
    }
    
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<VehicleMeshDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        descriptor = GetComponent<VehicleMeshDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
