/*
 * Keeps a passenger object's active state in step across the network. Each NetUpdate, once the
 * passenger service is ready, the authority reads activeInHierarchy and sends it through a command
 * that the server relays as a client RPC, and other clients call SetActive with it. A send only
 * happens when the value differs from the last one sent, or when a client has connected to the
 * server since, which sets forceSend through the network service's event.
 */
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using TellaDor.Services.Passengers;
using TellaDor.Services;

public class PassengersSync : NetAuthorityBehaviour
{
    [Inject]
    private IPassengersService passengerService;

    [Inject]
    private INetworkService networkService;

    public struct PassengerStatus
    {
        public bool status;
    }

    private PassengerStatus passengerStatus;
    private PassengerStatus currentPassengerStatus;
    private bool forceSend = false;

    protected override void NetStart()
    {
        base.NetStart();

        if (ObjectUtil.IsNotNull(networkService))
        {
            networkService.OnServerConnectedClient += OnServerConnectedClient;
        }
    }

    protected override void NetUpdate()
    {
        if (!passengerService.IsServiceReady)
        {
            return;
        }

        CurrentStatus();
        // For example, last sent false and now true sends; both true but forceSend set resends, so
        // a newly connected client receives the current state.
        if (!EqualStatus() || forceSend)
        {
            CmdSendParent(currentPassengerStatus);
            // Becomes the baseline for the next comparison, and forceSend is cleared so it
            // triggers only one send.
            passengerStatus = currentPassengerStatus;
            forceSend = false;
        }
    }

    public override void OnNetworkDestroy()
    {
        if (ObjectUtil.IsNotNull(networkService))
        {
            networkService.OnServerConnectedClient -= OnServerConnectedClient;
        }
    }

    [Command(channel = 5)]
    private void CmdSendParent(PassengerStatus st)
    {
        RpcReceiveParent(st);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveParent(PassengerStatus st)
    {
        if (hasAuthority)
        {
            return;
        }

        SetCurrentStatus(st);        
    }

    private void CurrentStatus()
    {
        // activeInHierarchy is also false when a parent is inactive, while receivers set only this
        // object's own active flag.
        currentPassengerStatus.status = gameObject.activeInHierarchy;
    }

    private bool EqualStatus()
    {
        return currentPassengerStatus.status.Equals(passengerStatus.status);
    }

    private void SetCurrentStatus(PassengerStatus st)
    {
        gameObject.SetActive(st.status);
    }

    private void OnServerConnectedClient(NetworkConnection conn)
    {
        forceSend = true;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<PassengerDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }
}
