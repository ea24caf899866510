/*
 * Keeps the suspension animator switched off on clients without authority. Every NetUpdate sends a
 * parameterless Command, which the server relays as a ClientRpc. Receiving non-authority clients
 * then disable the descriptor's animator.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MotorBikeSuspensionSync : NetAuthorityBehaviour
{
    /// <summary>
    /// Not assigned by this class's setup methods. The null checks in RpcSwitchOff make an unset
    /// descriptor a no-op.
    /// </summary>
    public AnimationSuspensionDescriptor descriptor;

    protected override void NetUpdate()
    {
        CmdBroadcastSwitchOff();
    }

    [Command(channel = 2)]
    private void CmdBroadcastSwitchOff()
    {
        RpcSwitchOff();
    }

    [ClientRpc(channel = 2)]
    private void RpcSwitchOff()
    {
        if (hasAuthority) return;
        if (descriptor != null && descriptor.animator != null)
        {
            descriptor.animator.enabled = false;
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<AnimationSuspensionDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
