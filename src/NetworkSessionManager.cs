/*
 * Turns network notices about instructors leaving or closing and about the simulator closing the
 * session into SignalBus signals. Injection subscribes the instance to the orchestrator's scene
 * start and end. On scene start the instructor registers a handler for SIM_CLOSE_SESSION. The
 * simulation host registers three message types for broadcast plus handlers for the two instructor
 * notices. On scene end the instructor announces it is leaving.
 */
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.SimulatorModes;
using Zenject;

public class NetworkSessionManager : IInitializeInScene, IFinalizeInScene
{
	private ISimulatorModes simModes;
    private INetworkMessageService netMessageService;
    private SignalBus _signalBus;

    [Inject]
    private void Inject(ISimulatorModes simModes, IOrchestrator orchestrator, INetworkMessageService netMessageService, SignalBus signalBus)
    {
        this.simModes = simModes;
        this.netMessageService = netMessageService;
        _signalBus = signalBus;
        SubscribeToFlow(orchestrator);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        // The two mode checks are independent, so if both modes report true, both registrations
        // run.
        if (simModes.IsInstructorMode())
        {
            InitClientMode();
        }

        if (simModes.IsSimulationMode())
        {
            InitHostMode();
        }
    }

    public void FinalizeInScene()
    {
        if (simModes.IsInstructorMode())
        {
            // Send message that current session (instructor) is leaving
            netMessageService.ClientSendMessageToServer(NetMessageType.PI_LEAVING_SESSION);
        }
    }

    private void InitHostMode()
    {
        // Registers all three message types with RegisterServerBroadcastOthers, including
        // SIM_CLOSE_SESSION, whose handler is registered in InitClientMode.
        netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION);
        netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.PI_CLOSED);
        netMessageService.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.SIM_CLOSE_SESSION);

        // The host also registers client handlers, so the two instructor notices become
        // PILeavingNetSessionSignal and PIClosedNetSessionSignal.
        netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.PI_LEAVING_SESSION, OnPILeaving);
        netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.PI_CLOSED, OnPIClosed);
    }

    private void OnPILeaving(TellaDor.Services.Network.Messages.BaseNetMessage message)
    {
        // The message body is ignored; only its arrival matters.
        _signalBus.Fire(new PILeavingNetSessionSignal());
    }

    private void OnPIClosed(TellaDor.Services.Network.Messages.BaseNetMessage message)
    {
        _signalBus.Fire(new PIClosedNetSessionSignal());
    }

    private void InitClientMode()
    {
        netMessageService.RegisterClientMessageHandler<EmptyNetMessage>(NetMessageType.SIM_CLOSE_SESSION, OnSimClosing);
    }

    private void OnSimClosing(TellaDor.Services.Network.Messages.BaseNetMessage message)
    {
        // Fired on the instructor side when the simulator sends SIM_CLOSE_SESSION; the message
        // body is ignored.
        _signalBus.Fire(new SimClosingNetSessionSignal());
    }
}
