/*
 * Turns off the door animators on every client that lacks authority over the vehicle. Each net
 * update sends a command, the server relays it as a client RPC, and each receiving client without
 * authority disables its animators. Door meshes are registered as net children when the behaviour
 * is added.
 */
using UnityEngine.Networking;

public class VehicleDoorSync : NetAuthorityBehaviour
{
    public DoorsHandler descriptor;

    protected override void NetUpdate()
    {
        CmdBroadcastSwitchOff();
    }

    [Command(channel = 2)]
    void CmdBroadcastSwitchOff()
    {
        RpcSwitchOff();
    }

    [ClientRpc(channel = 2)]
    void RpcSwitchOff()
    {
        // The authority machine keeps its own animators running; only the other clients switch
        // theirs off.
        if (hasAuthority)
        {
            return;
        }
        
        foreach (var doorsDescritor in descriptor.doorsDescritors)
        {
            doorsDescritor.animator.enabled = false;
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        return GetComponent<DoorsHandler>().IsNotNull();
    }

    protected override void AddBehaviourToGameObject()
    {
        var doorDescritor = GetComponent<DoorsHandler>();
        descriptor = doorDescritor;
        foreach (var descriptorDoorsDescritor in doorDescritor.doorsDescritors)
        {
            // Under each door animator, the children matched by the partial name "Door_0" are
            // registered through AddNetChild.
            var doorChildsMeshes = descriptorDoorsDescritor.animator.transform.FindAllChildsByPartialName("Door_0");
            foreach (var doorMesh in doorChildsMeshes)
                gameObject.AddNetChild(doorMesh.gameObject, true);
        }
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
