/*
 * Registers the camera subsystem in the Zenject container. It binds a factory for logic cameras
 * with a template chosen by configuration, named camera templates and a render texture, one camera
 * service picked by simulator mode, the pivot handler and camera system, and the camera-setting
 * and behaviour arrays. In training-manager mode it returns before binding anything. Camera
 * settings come from the inspector asset unless the configuration names a Resources path, in which
 * case that asset is loaded instead.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using System;
using TellaDor.Vehicles;


public class AWSCameraInstaller : JALTALORMonoInstaller
{
    public LogicCameraSetting[] CameraSettings;

    public VehicleCameraSettings cameraSettings;

    public AbstractCameraBehaviourData[] BehaviourData;

    public InstallSettings installSettings;

    [Serializable]
    public class InstallSettings
    {
        /// <summary>
        /// Any mode other than Standard selects the debug service prefab.
        /// </summary>
        public enum InstallMode { Standard, Debug }

        public InstallMode mode;
        /// <summary>
        /// This prefab is used only when neither instructor nor replay mode applies and mode is not
        /// Standard.
        /// </summary>
        public GameObject debugCameraService;
    }

    public GameObject cameraService;
    public GameObject piCameraService;
    public GameObject replayCameraService;

    [Space]
    public GameObject logicCameraTemplate;
    public GameObject logicCameraTemplateAGX;
    public GameObject environmentCameraTemplate;
    public GameObject globalCameraTemplate;
    public GameObject passengerCameraTemplate;


    [Space]
    public RenderTexture passengerCamTexture;

    public override void InstallBindings()
    {
        //Do not Bind CAMERA Services.... when TrainninManager services!!!
        if (JALTALORMonoInstaller.SimMode.IsTrainingManagerMode())
            return;

        // Binding Camera Factory
        Container.BindIFactory<LogicCameraSetting, CamParams, ILogicCamera>().FromFactory<LogicCameraFactory>();

        // The AGX template is used only when the key exists and is true; a missing key falls back
        // to the standard template. WhenInjectedInto limits this GameObject binding to the logic
        // camera factory, so it does not clash with the named templates below.
        if (Configuration.TryGetValue("Algorix_Enabled", out bool isAlgorix) && isAlgorix)
            Container.BindInstance(logicCameraTemplateAGX).WhenInjectedInto<IFactory<LogicCameraSetting, CamParams, ILogicCamera>>();
        else
            Container.BindInstance(logicCameraTemplate).WhenInjectedInto<IFactory<LogicCameraSetting, CamParams, ILogicCamera>>();

        // The ids let consumers pick a specific template among several GameObject bindings.
        Container.BindInstance(environmentCameraTemplate).WithId("environmentCameraTemplate");
        Container.BindInstance(globalCameraTemplate).WithId("globalCameraTemplate");
        Container.BindInstance(passengerCameraTemplate).WithId("passengerCameraTemplate");

        InstallCameraService();

        Container.BindInterfacesAndSelfTo<PivotHandler>().AsSingle();
        Container.Bind<IAWSCameraSystem>().To<AWSCameraSystem>().AsSingle();

        string cameraFilePath;
        // A missing or empty value keeps the inspector's VehicleCameraSettings; any other value is
        // treated as a Resources path.
        JALTALORMonoInstaller.Configuration.TryGetValue("Product_Camera_Settings", out cameraFilePath);
        if (string.IsNullOrEmpty(cameraFilePath))
        {
            Container.BindInstance(cameraSettings.CameraSettings.ToArray());
            Container.BindInstance(cameraSettings.BehaviourData.ToArray());
        }
        else
        {
            // The loaded asset has to be a VehicleCameraSettings, since the as-cast yields null
            // for any other type.
            var tmpCameraSettings = Resources.Load<ScriptableObject>(cameraFilePath) as VehicleCameraSettings;
            Container.BindInstance(tmpCameraSettings.CameraSettings.ToArray());
            Container.BindInstance(tmpCameraSettings.BehaviourData.ToArray());
        }

        Container.BindInstance(passengerCamTexture).WithId("passengerCamera");
    }

    /// <summary>
    /// The order of checks sets precedence: instructor mode wins over replay, and
    /// installSettings.mode only matters when neither applies. Each service is created from its
    /// prefab and bound as a single instance under all of its interfaces.
    /// </summary>
    void InstallCameraService()
    {
        // This single RaycastUnderRoof instance is visible only to VehicleInZoneVehicleBehaviour.
        Container.Bind<RaycastUnderRoof>().AsSingle().WhenInjectedInto<VehicleInZoneVehicleBehaviour>();

        if (JALTALORMonoInstaller.SimMode.IsInstructorMode())
            Container.BindInterfacesTo<AWSPIPOCameraService>().FromComponentInNewPrefab(piCameraService).AsSingle();
        else
            if (JALTALORMonoInstaller.SimMode.IsReplayMode())
        {
            Container.BindInterfacesTo<AWSReplayCameraService>().FromComponentInNewPrefab(replayCameraService).AsSingle();
        }
        else
        {
            switch (installSettings.mode)
            {
                case InstallSettings.InstallMode.Standard:
                    Container.BindInterfacesTo<AWSCameraService>().FromComponentInNewPrefab(cameraService).AsSingle();
                    break;
                default:
                    Container.BindInterfacesTo<DebugCameraService>().FromComponentInNewPrefab(installSettings.debugCameraService).AsSingle();
                    break;
            }
        }
    }
}
