using TellaDor.Services.Infraction;
using UnityEngine;

/// <summary>
/// Base class for FSM actions for proScriptableVechicle FSM system.
/// </summary>
public abstract class InfractionFSM : InfractionMonobehaviour
{
    /// <summary>
    /// To be called by the system, making the infraction start or stop
    /// </summary>
    /// <param name="isInfraction">true starts the infraction, false ends it</param>
    public abstract void SetInfraction(bool isInfraction);

    /// <summary>
    /// Destroys the gameobject and its children 
    /// </summary>
    public override void Dispose()
    {
        // Disposal destroys the whole GameObject, so any other components on it go with it.
        Destroy(gameObject);
    }
}
