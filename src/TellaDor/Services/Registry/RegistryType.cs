/*
 * Lists registry kinds: none, network, replay and training manager.
 */
using UnityEngine;

namespace TellaDor.Services.Registry
{
    public enum RegistryType
    {
        None,
        Network,
        Replay,       
        TrainingManager
    }
}
