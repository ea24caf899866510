/*
 * Zenject installer that binds extra vehicle services into the container as singles: lights
 * controller, interior manager, wiper manager and scene audio. Prefab-backed services are
 * instantiated from the GameObjects in Settings. Which wiper implementation is bound depends on
 * the simulator mode and the configured product root.
 */
using TellaDor.SimulatorModes;
using TellaDor.Services;
using TellaDor.Services.Audio;
using UnityEngine;
using Zenject;

public class VehicleAdditionalComponentsInstaller : MonoInstaller
{
    [Inject] private IContextService _contextService;
    [Inject] private TellaDor.Configuration.IConfiguration _configuration;
    [Inject] private ISimulatorModes _simulatorModes;

    public Settings settings;
    public GameObject physicsManager;

    public override void InstallBindings()
    {
        InstallLights();
        InstallInteriorManager();
        InstallWiperManager();
        InstallSceneAudio();
    }

    private void InstallSceneAudio()
    {
        // Scene audio is also bound through its interfaces, alongside a factory that
        // VehicleSoundsFactory fulfils, taking a GameObject array and a GameObject and producing a
        // bool.
        Container.BindInterfacesTo<SceneAudioService>().FromComponentInNewPrefab(settings.sceneAudio).AsSingle();
        Container.BindIFactory<GameObject[], GameObject, bool>().FromFactory<VehicleSoundsFactory>();
    }

    private void InstallLights()
    {
        Container.BindInterfacesTo<VehicleLightsController>().FromComponentInNewPrefab(settings.lightController).AsSingle();
    }

    private void InstallInteriorManager()
    {
        // Plain class binding, so Zenject injects its fields and calls its [Inject] method without
        // any prefab.
        Container.BindInterfacesTo<VehicleInteriorManager>().AsSingle();
    }

    private void InstallWiperManager()
    {
        // In replay mode no wiper manager is bound at all.
        if(_simulatorModes.IsReplayMode())
        {
            return;
        }

        string mode = "";
        _configuration.TryGetValue("Product_Root", out mode);
        // Only these five product-root values select the animation-based wiper manager. Any other
        // value falls to the branch that binds VehicleWiperManager and logs a warning calling it
        // obsolete.
        if (mode == "ST" || mode == "editor" || mode == "SC" || mode == "VALRETRA" || mode == "Construsim")
        {
            Container.BindInterfacesTo<VehicleWiperManagerAnimation>().FromComponentInNewPrefab(settings.wiperManager).AsSingle();
            Debug.Log("VehicleWiperManagerAnimation instalado");
        }
        else
        {
            Container.BindInterfacesTo<VehicleWiperManager>().FromComponentInNewPrefab(settings.wiperManager).AsSingle();
            Debug.LogWarning("VehicleWiperManager instalado. Obsoleto");
        }
    }

    /// <summary>
    /// Inspector-set prefab references. Each bound service is instantiated from its prefab.
    /// </summary>
    [System.Serializable]
    public class Settings
    {
        public GameObject lightController;
        public GameObject audioService;
        public GameObject wiperManager;
        public GameObject sceneAudio;
    }
}
