/*
 * ScriptableObject asset holding a reference to a global orchestrator.
 */
using TellaDor.Services;
using UnityEngine;

public class GlobalOrchestratorScreenData : ScriptableObject
{
    public GlobalOrchestratorFromList GlobalOrchestrator;
}
