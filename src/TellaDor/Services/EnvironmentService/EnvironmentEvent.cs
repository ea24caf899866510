/*
 * Abstract MonoBehaviour base that leaves each subclass to implement the OnEnvEvent event.
 */
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public abstract class EnvironmentEvent : MonoBehaviour, IEnvironmentEvent
    {
        public abstract event EnvironmentEventDelegate OnEnvEvent;
    }
}
