/*
 * ScriptableObject asset with one field typed as the orchestrator interface.
 */
using TellaDor.Services;
using UnityEngine;

public class SceneOrchestratorScreenData : ScriptableObject
{
    public IOrchestrator SceneOrchestrator;
}
