using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using UnityEngine;
using Zenject;

/// <summary>
/// The dust cloud script handles the emission of dust clouds on the tires depending on the
/// vehicle speed and the weather and daytime.
/// </summary>
public class TrafficParticleEmmiter : MonoBehaviour, IInitializeInScene, IFinalizeInExercise
{
    // - Services
    private IEnvironmentService _environmentService;
    /// <summary>
    /// Always null; the dust logic reads only the environment service and the configuration.
    /// </summary>
    private TellaDor.Services.ITrafficService _trafficService;
    private TellaDor.Configuration.IConfiguration _configuration;

    // - Dust cloud components variables
    private ParticleSystem _dustCloud;
    private JALTALORTrafficAI _trafficAI;
    private JALTALORTrafficSimpleCar _simplecar;
    private ParticleSystem.EmissionModule emitter;
    private float _initialSpeed;
    private bool _emissionAuthorized = false;
    private bool _removalPending = false;

    private ParticleSystem.EmissionModule _emitter;

    [Inject]
    void Resolve(IOrchestrator orchestrator, IEnvironmentService environmentService, TellaDor.Configuration.IConfiguration configuration)
    {
        SubscribeToFlow(orchestrator);
        _environmentService = environmentService;
        _configuration = configuration;
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInExercise(this);
    }

    /// <summary>
    /// Guards against a call arriving after the component has been destroyed, which Unity's
    /// overloaded equality reports as null.
    /// </summary>
    public void InitializeInScene()
    {
        if (this == null)
        {
            return;
        }
        RetrieveCarComponents();
        if (_removalPending)
        {
            return;
        }
        CheckFloor();

        _environmentService.OnEnvConfiguration += OnEnvironmentConfiguration;
    }

    public void FinalizeInExercise()
    {
        _environmentService.OnEnvConfiguration -= OnEnvironmentConfiguration;
    }

    /// <summary>
    /// Retrives all the needed components from the player vehcle for the proper working of the script.
    /// </summary>
    private void RetrieveCarComponents()
    {
        _simplecar = GetComponent<JALTALORTrafficSimpleCar>();

        // - Here we retrieve the traffic AI to check the current speed of the car
        _trafficAI = GetComponent<JALTALORTrafficAI>();

        // - We here the particle system and initialise other values for it
        var desc = GetComponentInChildren<JALTALORTrafficVehicleGraphicsDescriptor>();
        if (desc != null)
        {
            _dustCloud = desc.DustParticleClone;
            if (ObjectUtil.IsNotNull(_dustCloud))
            {
                _dustCloud.gameObject.SetActive(true);
                _emitter = _dustCloud.emission;
                _emitter.enabled = false;
                _initialSpeed = _dustCloud.main.startSpeed.constant;
            }
        }
        else
        {
            // Without a graphics descriptor there is nothing to emit from, so the component
            // removes itself.
            Destroy(this);
            _removalPending = true;
        }
    }

    /// <summary>
    /// Activates the script and particle emmission if the floor of the current location is compatible 
    /// and no weather or daytime limitations are met.
    /// </summary>
    private void CheckFloor()
    {
        var basicScenerySetting = _configuration.GetSetting<BasicScenerySetting>();

        // Dust only appears on unpaved ground: the component removes itself when no grounds are
        // allowed or the ground is asphalt.
        if (basicScenerySetting.allowedGrounds.Length == 0 || basicScenerySetting.asphaltGround == AsphaltGroundType.ASPHALT)
        {
            Destroy(this);
            return;
        }

        // Applied once at once so the starting weather counts before any change event fires.
        OnEnvironmentConfiguration(_environmentService.EnvironmentConfig);
    }

    public void Initialize()
    {
        enabled = true;
    }

    /// <summary>
    /// Turns the particle emmision on or off depending on the current vehicle speed.
    /// </summary>
    private void Update()
    {
        if (!_emissionAuthorized || ObjectUtil.IsNull(_dustCloud)) return;

        // - If the vehicle is moving, activate the particle emitter
        if (_trafficAI.CarSpeed > 5)
        {
            var tempMainVar = _dustCloud.main.startSpeed;
            tempMainVar.constant = _initialSpeed * _trafficAI.CarSpeed / _simplecar.maxSpeed;
            var mainModule = _dustCloud.main;
            mainModule.startSpeed = tempMainVar;
            _emitter.enabled = true;
        }
        else
        {
            _emitter.enabled = false;
        }
    }

    /// <summary>
    /// Enable or disable emission on the particles depending on the current day time and weather conditions.
    /// </summary>
    private void OnEnvironmentConfiguration(IEnvironmentConfiguration environmentConfiguration)
    {
        if (environmentConfiguration.CurrentDaytime == EnvironmentParams.TDaytime.DAY && environmentConfiguration.CurrentWeather == EnvironmentParams.TWeather.SUNNY)
        {
            _emissionAuthorized = true;
        }
        else
        {
            _emissionAuthorized = false;
            // The emitter is stopped here as well, because Update returns early once emission is
            // not authorized and would otherwise leave it on.
            if (ObjectUtil.IsNotNull(_dustCloud))
            {
                _emitter.enabled = false;
            }
        }
    }
}
