/*
 * Runs the start-up chain. Start subscribes to the global orchestrator's completion and, after 0.1
 * s, starts it. On completion it unsubscribes, subscribes to the scene orchestrator's load
 * completion and calls Init. When loading completes it unsubscribes again and hides all GUI
 * screens.
 */
using UnityEngine;
using System.Collections;
using TellaDor.Services;
using Zenject;

public class OrchestratorHelper : MonoBehaviour
{
    [Inject]
    private GlobalOrchestratorFromList globalOrchestrator;
    [Inject]
    private IOrchestrator orchestrator;
    [Inject]
    private IGUIService guiService;

    void Start()
    {
        // Subscribing before Initialize is called ensures the completion event cannot be missed.
        globalOrchestrator.OnInitializationComplete += OnGlobalOrchestratorCompleted;
        StartCoroutine(Initialize());
    }

    IEnumerator Initialize()
    {
        yield return new WaitForSeconds(0.1f);
        globalOrchestrator.Initialize();
    }

    void OnGlobalOrchestratorCompleted()
    {
        globalOrchestrator.OnInitializationComplete -= OnGlobalOrchestratorCompleted;
        // Subscribes before Init so a load that completes inside Init is still seen.
        orchestrator.OnLoadComplete += OnLoadComplete;
        orchestrator.Init();
    }

    void OnLoadComplete()
    {
        // Unsubscribes so a later load completion does not hide the screens again.
        orchestrator.OnLoadComplete -= OnLoadComplete;
        guiService.HideAllScreens();
    }
}
