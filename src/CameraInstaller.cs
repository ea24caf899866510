/*
 * Chooses and binds the rearview service implementation, the rearview prefabs and the environment
 * type, then binds a frame rate service unless the product is Lift. InstallBindings runs the
 * rearview step first and the frame rate step second. The rearview step reads the active scene
 * name, the custom services definition and the exercise's SCENARIO parameter. It uses the two
 * injected fields to pick the environment type.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.FrameRateService;
using UnityEngine.SceneManagement;
using System.Linq;
using TellaDor.Configuration;
using System;

public class CameraInstaller : JALTALORMonoInstaller
{
    /// <summary>
    /// Prefab whose FrameRateService component is bound when the frame rate step runs.
    /// </summary>
    public GameObject frameRateService;
    /// <summary>
    /// Prefab instantiated for each RearviewCameras that a RearviewDescriptor receives.
    /// </summary>
    public GameObject rearviewCamera;
    public GameObject rearviewRuntimeTool;

    [Inject]
    private IConfiguration _configuration;
    [Inject]
    private IContextService _contextService;
    #region Instalador

    public override void InstallBindings()
    {
        InstallRearviewService();
        InstallFrameRateService();
    }
    #endregion

    #region Rearview
    private void InstallRearviewService()
    {
        Type impl = typeof(RearviewService);

        // Any active scene whose name contains "Algoryx" gets DummyRearviewService, and custom
        // definitions are not consulted.
        var isDummy = SceneManager.GetActiveScene().name.Contains("Algoryx");
        if (isDummy)
        {
            impl = typeof(DummyRearviewService);
        }
        else 
        {
            var services = JALTALORMonoInstaller.CustomServicesDefinition(Container);
            if (services != null && !string.IsNullOrEmpty(services.RearviewServiceImpl))
            {
                // The configured string is resolved with Type.GetType, so it must be a type name
                // that method can find.
                impl = Type.GetType(services.RearviewServiceImpl);
            }
        }
        // Binds every interface of the chosen type to one shared instance.
        Container.BindInterfacesTo(impl).AsSingle();

        // AsTransient plus WhenInjectedInto gives each RearviewDescriptor its own new prefab
        // instance, and no other consumer can resolve RearviewCameras.
        Container.Bind<RearviewCameras>().To<RearviewCameras>().FromComponentInNewPrefab(rearviewCamera).AsTransient().WhenInjectedInto<RearviewDescriptor>();
        // NonLazy creates the tool during install even if nothing injects it.
        Container.Bind<RearviewRuntimeTool>().FromComponentInNewPrefab(rearviewRuntimeTool).AsSingle().NonLazy();
        var envType = EnvironmentInstaller.Settings.EnvironmentType.Unity;
        string scene;
        // Without a SCENARIO parameter the type stays Unity; with one, First throws when no
        // configured value equals the scene.
        if(_contextService.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene))
        {
            var origTypes = _configuration.OriginalSimParametersDB.GetParamByID("SCENARIO").Values;
            var env = origTypes.First(x => x.Value.Equals(scene));
            if (ObjectUtil.IsNotNull(env.DebugEnvironment))
            {
                // A DebugEnvironment of "0" means Unity. Any other value means DebugUnity.
                envType = (env.DebugEnvironment.Equals("0") ? EnvironmentInstaller.Settings.EnvironmentType.Unity : EnvironmentInstaller.Settings.EnvironmentType.DebugUnity);
            }
        }
        // Bound so other classes can inject the chosen environment type.
        Container.BindInstance(envType);
    }
    #endregion

    #region frame rate service
    private void InstallFrameRateService()
    {
        if (!JALTALORMonoInstaller.Configuration.GetValue("Product_Key").Equals("Lift"))
        {
            Container.BindInterfacesTo<FrameRateService>().FromComponentInNewPrefab(frameRateService).AsSingle();
        }
    }
    #endregion
}
