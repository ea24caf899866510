using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

/// <summary>
/// Installs the scene services that only the instructor station's order (NetworkSceneInitializationOrder) names: the
/// minimap that displays the infractions (IMiniMapService) and the telemetry received from the simulator
/// (ITelemetryService), each from its prefab.
/// </summary>
public class InstructorSceneInstaller : JALTALORMonoInstaller
{
    [SerializeField] private GameObject _miniMapServicePrefab;
    [SerializeField] private GameObject _telemetryServicePrefab;

    public override void InstallBindings()
    {
        if (SimMode.IsInstructorMode())
        {
            Container.BindInterfacesTo<MiniMapService>().FromComponentInNewPrefab(_miniMapServicePrefab).AsSingle();
            Container.BindInterfacesTo<PITelemetryService>().FromComponentInNewPrefab(_telemetryServicePrefab).AsSingle();
        }
    }
}
