/*
 * Connects the vegetation system to the simulator for one scene. InitializeInScene reports ready
 * at once when there is no vegetation manager, or in VR after destroying tagged vegetation groups.
 * Otherwise it caches the vegetation systems and settings, makes snow follow the weather,
 * registers cameras, sun and wind, and loads the baked storage package before reporting ready.
 * FinalizeInScene undoes the camera, environment and light registrations. UpdateVegetation and the
 * public overloads push density and distance values to every vegetation system.
 */
using System.Collections.Generic;
using AwesomeTechnologies.Vegetation.PersistentStorage;
using AwesomeTechnologies.VegetationStudio;
using AwesomeTechnologies.VegetationSystem;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Exceptions;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;
using TVegetation = TellaDor.Services.EnvironmentService.EnvironmentParams.TVegetation;
using Object = UnityEngine.Object;
using GameObject = UnityEngine.GameObject;
using Camera = UnityEngine.Camera;
using Light = UnityEngine.Light;

public class VegetationService : MonoService, IVegetationService
{
    [Inject]
    private IEnvironmentService _environmentService;

    [Inject]
    private IAWSCameraService _cameraService;

    [InjectOptional]
    private IAWSPIPOCameraService _pipoCameraService;

    [Inject]
    private IConfiguration _configuration;

    [Inject]
    private IDataBusService _dataBusService;

    [Inject]
    private ISimulatorModes _simMode;

    [Inject]
    private IGlobalVRService _globalVrService;

    [Inject]
    private IRearviewService _rearviewService;

    [Inject]
    private ILocalizationService _localizationService;

    private const string Vegetation_GRP = "Vegetation_GRP";

    private TVegetation vegetationBase;
    private PersistentVegetationStorage bakedVegetationHolder;

    private VegetationSetting.VegetationDensity _vegetationDensity;
    private VegetationSetting.VegetationDistance _vegetationDistance;
    private VegetationSetting.VegetationDistance _vegetationlowVisibilityDistance;
    private DataBusObject dataBusObject;
    private bool fullBeamLightsEnabled;

    private List<VegetationSystemPro> _vegetationSystemList;
    private VegetationSetting _vegetationSetting;
    private bool _snowEnabled;

    /// <summary>
    /// One key is reused for every snow lookup; only its Intensity is rewritten before each read.
    /// </summary>
    private VegetationSetting.VegetationKey key = new VegetationSetting.VegetationKey(TIntensity.NONE);

    public override event ServiceReady OnServiceReady;

    public override event ServiceInitializationFailed OnServiceFailed;

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        if (CheckInstance())
        {
            const string msg = "Service {0} has been instanced twice";
            // A duplicate instance reports a warning-level failure and never raises
            // OnServiceReady.
            OnServiceFailed?.Invoke(this, ExceptionCode.ServicesTwiceInstanced, ExceptionlevelBase.Warning, string.Format(msg, ServiceName));
            return;
        }

        if (VegetationStudioManager.Instance == null)
        {
            FinalizeInitialization();
            return;
        }

        if (_globalVrService.IsVR())
        {
            // In VR every object tagged Vegetation_GRP is removed immediately, and no camera, snow
            // or storage setup follows.
            foreach (GameObject vegetationGroup in GameObject.FindGameObjectsWithTag(Vegetation_GRP))
            {
                Object.DestroyImmediate(vegetationGroup);
            }
            FinalizeInitialization();
            return;
        }

        // The list must be cached before any OnEnvConfiguration call, because that handler returns
        // early while it is null.
        _vegetationSystemList = VegetationStudioManager.Instance.VegetationSystemList;
        _vegetationSetting = _configuration.GetSetting<VegetationSetting>();

        _environmentService.OnEnvConfiguration += OnEnvConfiguration;

        // Snow is applied now if the environment is ready; otherwise it is applied from its ready
        // event.
        if (!_environmentService.IsServiceReady)
        {
            _environmentService.OnServiceReady += OnEnvironmentServiceReady;
        }
        else
        {
            OnEnvConfiguration(_environmentService.EnvironmentConfig);
        }

        AddEnvironmentCameras();
        
        // Sun light and wind zone are assigned only when EnviroSkyMgr.instance exists.
        if (EnviroSkyMgr.instance)
        {
            VegetationStudioManager.SetSunDirectionalLight(EnviroSkyMgr.instance.Components.DirectLight.GetComponent<Light>());
            SetWindZone();
        }

        SubscribeToLights();
        SetPersistentVegetationStoragePackage();
        FinalizeInitialization();
    }

    private void SetPersistentVegetationStoragePackage()
    {
        // The localized vegetation type selects which baked storage package to load.
        var vegetationBase = _localizationService.GetSetting<VegetationLocalizationSetting>().VegetationType;
        
        // Only the first vegetation system's storage gets the package. Nothing is applied if the
        // package or that storage is missing.
        bakedVegetationHolder = VegetationStudioManager.Instance.VegetationSystemList[0].PersistentVegetationStorage;
        PersistentVegetationStoragePackage package = _vegetationSetting.GetPersistentVegetationStoragePackage(vegetationBase);

        if (package.IsNotNull() && bakedVegetationHolder.IsNotNull())
        {
            bakedVegetationHolder.SetPersistentVegetationStoragePackage(package);
        }
    }

    private void FinalizeInitialization()
    {
        IsServiceReady = true;
        OnServiceReady?.Invoke(this);
    }

    private void OnEnvironmentServiceReady(IService service)
    {
        // It unsubscribes itself, so the configuration is applied only on the first ready event.
        _environmentService.OnServiceReady -= OnEnvironmentServiceReady;
        OnEnvConfiguration(_environmentService.EnvironmentConfig);
    }

    public void FinalizeInScene()
    {
        // Removes cameras in the same mode-dependent way AddEnvironmentCameras added them.
        if (!_simMode.IsTrainingManagerMode())
        {
            RemoveCamerasCommon();
        }
        else
        {
            RemoveCamerasTM();
        }

        _environmentService.OnEnvConfiguration -= OnEnvConfiguration;

        UnsubscribeToLights();
    }

    void SetWindZone()
    {
        foreach (VegetationSystemPro vegetationSystemPro in VegetationStudioManager.Instance.VegetationSystemList)
        {
            vegetationSystemPro.SelectedWindZone = EnviroSkyMgr.instance.Components.windZone;
        }
    }

    private void WarmUpVegetation()
    {
        // Forces every cell of every vegetation system to spawn.
        foreach (VegetationSystemPro vegetationSystemPro in VegetationStudioManager.Instance.VegetationSystemList)
        {
            foreach (VegetationCell vegetationCell in vegetationSystemPro.VegetationCellList)
            {
                vegetationSystemPro.SpawnVegetationCell(vegetationCell);
            }
        }
    }

    public void UpdateVegetation()
    {
        if (_globalVrService.IsVR())
        {
            _vegetationDensity = _vegetationSetting.vrDensity;
            _vegetationDistance = _vegetationSetting.vrDistance;
            _vegetationlowVisibilityDistance = _vegetationSetting.vrLowVisibilityDistance;
        }
        else
        {
            _vegetationDensity = _vegetationSetting.simulationDensity;
            _vegetationDistance = _vegetationSetting.simulationDistance;
            _vegetationlowVisibilityDistance = _vegetationSetting.simulationLowVisibilityDistance;
        }

        // Training manager mode ignores the configured distances and uses 1000, 100 and 2000.
        // Trees keep their configured density, while plant and grass density become 0.
        if (_simMode.IsTrainingManagerMode())
        {
            UpdateVegetationDistances(1000, 100, 2000);
            UpdateVegetationDensity(_vegetationDensity.treeDensity, 0, 0);
        }
        else
        {
            UpdateVegetationDensity(_vegetationDensity);
            UpdateVegetationDistances(_vegetationDistance);
        }
    }

    private void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
    {
        if (VegetationStudioManager.Instance == null || _vegetationSystemList == null)
        {
            return;
        }

        bool snow = environmentConfiguration.CurrentWeather.Equals(TWeather.SNOW);
        if (snow.Equals(true))
        {
            // The intensity comes from the service's current configuration, not from the argument.
            key.Intensity = _environmentService.EnvironmentConfig.CurrentIntensity;
            _snowEnabled = true;
            SetSnowValue(_vegetationSetting.Setting[key]);
        }
        else if (!snow.Equals(_snowEnabled) && snow.Equals(false))
        {
            _snowEnabled = false;
            SetSnowValue(0f);
        }
    }

    private void SetSnowValue(float value)
    {
        for (int i = 0; i < _vegetationSystemList.Count; i++)
        {
            // Systems already at the value are skipped, so RefreshMaterials runs only on a real
            // change; the check is exact float equality.
            if (!_vegetationSystemList[i].EnvironmentSettings.SnowAmount.Equals(value))
            {
                _vegetationSystemList[i].EnvironmentSettings.SnowAmount = value;
                _vegetationSystemList[i].RefreshMaterials();
            }
        }
    }

    private void SubscribeToLights()
    {
        // The same condition guards UnsubscribeToLights, so subscribe and unsubscribe stay paired.
        if (_simMode.IsSimulationMode() && _dataBusService.IsNotNull())
        {
            _dataBusService.SubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
        }
    }

    private void OnLights(DataBusObject data)
    {
    }

    private void UnsubscribeToLights()
    {
        if (_simMode.IsSimulationMode() && _dataBusService.IsNotNull())
        {
            _dataBusService.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
        }
    }

    private void AddEnvironmentCameras()
    {
        if (!_simMode.IsTrainingManagerMode())
        {
            AddCamerasCommon();
        }
        else
        {
            AddCamerasTM();
        }
    }

    void AddCamerasCommon()
    {
        // Every environment camera of the main logic camera is registered. The PO logic camera's
        // cameras are added only when the optional PIPO service was injected.
        foreach (Camera environmentCamera in _cameraService.MainLogicCamera.EnvironmentCameras)
        {
            AddCamera(environmentCamera);
        }

        if (_pipoCameraService == null)
        {
            return;
        }

        foreach (Camera environmentCamera in _pipoCameraService.POLogicCamera.EnvironmentCameras)
        {
            AddCamera(environmentCamera);
        }
    }

    private void RemoveCamerasCommon()
    {
        // Returns early when the camera service is not ready, since its logic cameras are read
        // below.
        if (!_cameraService.IsServiceReady)
        {
            return;
        }

        foreach (Camera environmentCamera in _cameraService.MainLogicCamera.EnvironmentCameras)
        {
            RemoveCamera(environmentCamera);
        }

        if (_pipoCameraService == null)
        {
            return;
        }

        foreach (Camera environmentCamera in _pipoCameraService.POLogicCamera.EnvironmentCameras)
        {
            RemoveCamera(environmentCamera);
        }
    }

    private void AddCamerasTM()
    {
        // Training manager mode registers only the first Camera found on MainCamera or its active
        // children.
        AddCamera(_cameraService.MainCamera.GetComponentInChildren<Camera>());
    }

    private void RemoveCamerasTM()
    {
        RemoveCamera(_cameraService.MainCamera.GetComponentInChildren<Camera>());
    }

    public void AddCamera(Camera camera)
    {
        VegetationStudioManager.AddCamera(camera, false, true);
    }

    public void RemoveCamera(Camera camera)
    {
        VegetationStudioManager.RemoveCamera(camera);
    }

    private void AddRearviewsCameras()
    {
        // Rearview cameras are registered with the same arguments as AddCamera.
        foreach (Camera camera in _rearviewService.GetRearviewCameras())
        {
            VegetationStudioManager.AddCamera(camera, false, true);
        }
    }

    public void UpdateVegetationDistances(VegetationSetting.VegetationDistance vd)
    {
        // Maps the struct fields onto PlantDistance, AdditionalTreeMeshDistance and
        // AdditionalBillboardDistance.
        UpdateVegetationDistances(vd.vegetationDistance, vd.treeDistance, vd.billboardDistance);
    }

    public void UpdateVegetationDistances(float vegetationDist, float treeDist, float billboardDist)
    {
        // Reads the manager's list rather than the cached one, and requires
        // VegetationStudioManager.Instance to be non-null.
        foreach (VegetationSystemPro vegetationSystemPro in VegetationStudioManager.Instance.VegetationSystemList)
        {
            vegetationSystemPro.VegetationSettings.PlantDistance = vegetationDist;
            vegetationSystemPro.VegetationSettings.AdditionalTreeMeshDistance = treeDist;
            vegetationSystemPro.VegetationSettings.AdditionalBillboardDistance = billboardDist;
        }
    }

    public void UpdateVegetationDensity(VegetationSetting.VegetationDensity vd)
    {
        // Tree, plant and grass density are written to every system, in that argument order.
        UpdateVegetationDensity(vd.treeDensity, vd.plantDensity, vd.grassDensity);
    }

    public void UpdateVegetationDensity(float treeDens, float plantDens, float grassDens)
    {
        foreach (VegetationSystemPro vegetationSystemPro in VegetationStudioManager.Instance.VegetationSystemList)
        {
            vegetationSystemPro.VegetationSettings.TreeDensity = treeDens;
            vegetationSystemPro.VegetationSettings.PlantDensity = plantDens;
            vegetationSystemPro.VegetationSettings.GrassDensity = grassDens;
        }
    }

    private void OnLoad(Object[] objects)
    {
        // Reports readiness the same way as the end of InitializeInScene.
        FinalizeInitialization();
    }

    public void OnExerciseEndInScene()
    {
        // Only clears the ready flag; registrations stay until FinalizeInScene.
        IsServiceReady = false;
    }
}
