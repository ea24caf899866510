/*
 * Binds the circuit-line settings from a ScriptableObject asset for any consumer. Their node UI
 * settings are passed on only to TmCircuitLineNode.
 */
using TellaDor.Services.Network.Messages;
using UnityEngine;
using Zenject;

[CreateAssetMenu(fileName = "CircuitLinesSettingsInstaller", menuName = "ScriptableObjects/CircuitLinesSettingsInstaller", order = 1)]
public class CircuitLinesSettingsInstaller : ScriptableObjectInstaller<FreeRoutesSettingsInstaller>
{
    public CircuitLinesInstaller.CircuitLineSettings CircuitLinesInstaller;

    public override void InstallBindings()
    {
        Container.BindInstance(CircuitLinesInstaller);

        // WhenInjectedInto limits this NodeUISettings instance to TmCircuitLineNode.
        Container.BindInstance(CircuitLinesInstaller.nodeUISettings)
            .WhenInjectedInto<RouteCreator.TmCircuitLineNode>();
    }
}
