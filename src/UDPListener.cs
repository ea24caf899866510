/*
 * Answers UDP requests for the current scenario. While subscribed, any message containing
 * "SCENARIO" gets a reply to the sender's IP holding the exercise's SCENARIO parameter. The
 * subscription lasts from InitializeInScene to FinalizeInScene, hooked up through the orchestrator
 * during injection.
 */
using Zenject;
using TellaDor.Services;

public class UDPListener : IInitializeInScene, IFinalizeInScene
{
    private INetworkService netService;
    private IContextService context;

    [Inject]
    void InitListener(IOrchestrator orchestrator, INetworkService netService, IContextService context)
    {
        this.netService = netService;
        this.context = context;
        SubscribeToFlow(orchestrator);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public void InitializeInScene()
    {
        netService.OnUdpMessageReceived += OnReceived;
    }

    public void FinalizeInScene()
    {
        netService.OnUdpMessageReceived -= OnReceived;
    }

    private void OnReceived(string msg, string ip)
    {
        // string.Contains is an ordinal, case-sensitive match, so "scenario" gets no reply.
        if (msg.Contains("SCENARIO"))
        {
            // Replies to the sender's IP through the network service, which picks the target port.
            netService.SendUdpMessage(context.OriginalExerciseParameteres["SCENARIO"], ip);
        }
    }
}
