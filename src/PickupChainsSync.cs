/*
 * Mirrors whether a pickup's chains are enabled. Each NetUpdate the authority reads EnabledChains
 * and sends it through a command that the server relays as a client RPC. Each client then sets two
 * left and two right visual components to that state and stores the flag back on the Chains
 * component.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PickupChainsSync : NetAuthorityBehaviour
{
    [SerializeField]
    private Chains chains;

    private bool data;
    private bool currentData;

    protected override void NetStart()
    {
        data = CurrentStatus();
        currentData = data;
    }

    private bool CurrentStatus()
    {
        return chains.EnabledChains;
    }

    protected override void NetUpdate()
    {
        currentData = CurrentStatus();
        // Sent every NetUpdate, even when the value has not changed.
        CmdSend(currentData);
    }

    protected override bool ShouldAddBehaviour()
    {

        return ObjectUtil.IsNotNull(GetComponent<Chains>());
    }

    [Command(channel = 5)]
    private void CmdSend(bool state)
    {
        RpcUpdate(state);
    }

    [ClientRpc(channel = 5)]
    private void RpcUpdate(bool state)
    {
        // Each visual list needs at least two entries, or this indexing throws.
        chains.GetVisualLeft[0].enabled = state;
        chains.GetVisualLeft[1].enabled = state;
        chains.GetVisualRight[0].enabled = state;
        chains.GetVisualRight[1].enabled = state;
        chains.EnabledChains = state;
    }

    protected override void AddBehaviourToGameObject()
    {
        chains = GetComponent<Chains>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
