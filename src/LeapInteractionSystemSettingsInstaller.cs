using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "LeapInteractionSettingsInstaller", menuName = "ScriptableObjects/LeapInteractionSettingsInstaller", order = 1)]
public class LeapInteractionSystemSettingsInstaller : ScriptableObjectInstaller<LeapInteractionSystemSettingsInstaller>
{
    // Setting objects (loaded from Unity inspector in ScriptableObject installers 
    public CircuitLinesInstaller.CircuitLineSettings LeapInteractionSettingsInstaller;

    // ScriptableObject settings must be injected/bound to the container in every scene where a receiver depends on them.
    public override void InstallBindings()
    {
        Container.BindInstance(LeapInteractionSettingsInstaller).AsSingle();
    }
}
