/*
 * Mirrors the GameObject's active state from the authority instance to the other clients.
 * NetUpdate polls activeInHierarchy and, when it differs from the last sent value, sends it
 * through a Command that the server relays as a ClientRpc. Non-authority receivers apply it with
 * SetActive. forceSend is raised when the server reports a newly connected client, so the current
 * state is resent even without a change. OnDisable sends the change at once as the object goes
 * inactive.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class ActiveStatusSync : NetAuthorityBehaviour
{
    private bool status = false;

    private bool currentStatus = false;

    /// <summary>
    /// Only this class can read the flag; other code can only set it, to suppress the send in
    /// OnDisable.
    /// </summary>
    public bool SkipOnDisable
    {
        private get;
        set;
    }

    private bool forceSend = false;

    protected override void NetStart()
    {
        base.NetStart();
        if (ObjectUtil.IsNotNull(netService))
        {
            netService.OnServerConnectedClient += OnServerConnectedClient;
        }
    }

    protected override void NetUpdate()
    {
        CurrentStatus();
        if (!EqualStatus() || forceSend)
        {
            CmdSendParent(currentStatus);
            status = currentStatus;
            forceSend = false;
        }
    }

    /// <summary>
    /// Removes the handler that NetStart added.
    /// </summary>
    public  override void OnNetworkDestroy()
    {
        if (ObjectUtil.IsNotNull(netService))
        {
            netService.OnServerConnectedClient -= OnServerConnectedClient;
        }
    }

    [Command(channel = (int)CommunicationChannel.Input)]
    private void CmdSendParent(bool st)
    {
        RpcReceiveParent(st);
    }

    [ClientRpc(channel = (int)CommunicationChannel.Input)]
    private void RpcReceiveParent(bool st)
    {
        // The authority instance already holds this state and ignores its own echo.
        if (hasAuthority)
        {
            return;
        }

        SetCurrentStatus(st);
    }

    private void CurrentStatus()
    {
        // activeInHierarchy is false whenever a parent is inactive, even if the object itself is
        // active.
        currentStatus = gameObject.activeInHierarchy;
    }

    private bool EqualStatus()
    {
        return currentStatus == status;
    }

    private void SetCurrentStatus(bool st)
    {
        // Receivers set the object's own flag from the sender's hierarchy state. An inactive
        // parent on the sender therefore deactivates the object itself on receivers.
        gameObject.SetActive(st);
    }

    private void OnServerConnectedClient(NetworkConnection conn)
    {
        forceSend = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        MultiTag mt = GetComponent<MultiTag>();

        // The behaviour is added only when a MultiTag lists the ActiveStatusSync tag.
        return (ObjectUtil.IsNotNull(mt) && mt.Tags.Contains<Tags>(Tags.ActiveStatusSync));
    }

    protected override void AddBehaviourToGameObject()
    {
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }

    private void OnDisable()
    {
        // Non-authority instances never send. They only apply what arrives through the ClientRpc.
        if (SkipOnDisable || !hasAuthority)
        {
            return;
        }

        CurrentStatus();

        if (!EqualStatus())
        {
            CmdSendParent(currentStatus);
            status = currentStatus;
        }
    }
}
