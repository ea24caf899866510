using UnityEngine;
using Zenject;
using TellaDor;

/// <summary>
/// Global priority installer. Used to bind the classes that need the ExecutionOrder in 1 and that are not already installed in other installers
/// </summary>
public class GlobalPriorityInstaller : TellaDor.Services.JALTALORMonoInstaller
{

    /// <summary>
    /// Intentionally empty; classes that need execution order 1 and are not already installed
    /// elsewhere belong here.
    /// </summary>
    public override void InstallBindings()
    {
        
    }
}
