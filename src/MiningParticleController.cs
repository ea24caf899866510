/*
 * Plays mining dust particles for one arm of the main vehicle. The orchestrator triggers
 * InitializeInScene, which waits for the vehicle to sort its particle descriptors by type and
 * subscribe to cargo ratio changes. It also waits for the environment service so each descriptor's
 * environment settings are applied and then followed. Cargo changes start dig or throw emitters;
 * Update stops them after a quiet period and switches movement emitters on or off from track or
 * speed state.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;

public class MiningParticleController : MonoBehaviour, IInitializeInScene, IFinalizeInScene
{
    public VehicleCargoContainer _vehicleContainer;
    private IVehicleRigidbody _vehicleRigidboby;

    private List<MiningParticleDescriptor> _throwParticleDescriptors = new List<MiningParticleDescriptor>();
    private List<MiningParticleDescriptor> _diggParticleDescriptors = new List<MiningParticleDescriptor>();
    private List<MiningParticleDescriptor> _pushParticleDescriptors = new List<MiningParticleDescriptor>();

    private List<MiningParticleDescriptor> _movementParticleDescriptors = new List<MiningParticleDescriptor>();

    /// <summary>
    /// Only descriptors whose own isBackArm equals this flag are collected.
    /// </summary>
    public bool isBackArm;

    [Inject]
    private IVehicleService _vehicleService; 

    [Inject]
    private IEnvironmentService _environmentService;

    bool movementActive;

    ParticleSystemEnvironmentConfiguration particleSystemEnvironmentConfiguration;

    /// <summary>
    /// Seconds without a cargo change after which Update stops the dig and throw emitters.
    /// </summary>
    public float particleOffsetTime = 2;
    private float _timeTillSleep;
    private float _lastTime;
    private float _lastTimeforPush;
    private ITracks _trackController;
    /// <summary>
    /// Speed in km/h that movement emitters compare against. The absolute value is used, so
    /// reversing counts as well.
    /// </summary>
    [SerializeField] private double _vehicleSpeedThreshold = 5;
    private bool _isTrackVehicle;


    [Inject]
    private void Initialize(IOrchestrator o)
    {
        SubscribeToFlow(o);
        // Stays disabled so that Update does not run before OnVehicleServiceReady has filled the
        // lists and fetched the rigidbody.
        enabled = false;
    }

    private void OnVehicleServiceReady()
    {
        var descriptorsInVehicle = _vehicleService.MainVehicle.GetComponentsInVehicle<MiningParticleDescriptor>();
        _trackController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ITracks>();
        // A vehicle without a tracks component is judged by speed alone in Update.
        _isTrackVehicle = ObjectUtil.IsNotNull(_trackController);
        for (int i = 0; i < descriptorsInVehicle.Length; i++)
        {
            if (descriptorsInVehicle[i].isBackArm == isBackArm)
            {
                if (descriptorsInVehicle[i].ParticleEmmiterType == TMiningParticleSystem.DIGGER)
                    _diggParticleDescriptors.Add(descriptorsInVehicle[i]);
                else if (descriptorsInVehicle[i].ParticleEmmiterType == TMiningParticleSystem.THROWER)
                    _throwParticleDescriptors.Add(descriptorsInVehicle[i]);
                else if (descriptorsInVehicle[i].ParticleEmmiterType == TMiningParticleSystem.PUSHER)
                    _pushParticleDescriptors.Add(descriptorsInVehicle[i]);
                else if (descriptorsInVehicle[i].ParticleEmmiterType == TMiningParticleSystem.MOVEMENT )
                    _movementParticleDescriptors.Add(descriptorsInVehicle[i]);
            }
        }

        // _vehicleContainer is an inspector field and is not looked up here, so it must be
        // assigned before the vehicle becomes ready.
        _vehicleContainer.OnRatioVariation += _cargoContainer_OnRatioVariation;
        _vehicleRigidboby = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleRigidbody>();
        enabled = true;
    }

	private void _cargoContainer_OnRatioVariation(float previousCargo, float newCargo)
	{
		// Emitters start only when the container's active state equals whether the new ratio
		// reaches 0.05: an active container at 0.3 plays, one at 0.02 does not. Falling cargo
		// plays the throwers; equal or rising cargo plays the diggers. Emitters that are already
		// playing are left alone.
		if (this._vehicleContainer.isActiveAndEnabled == newCargo >= 0.05f)
		{
			if (previousCargo > newCargo)
			{
				for (int i = 0; i < this._throwParticleDescriptors.Count; i++)
				{
					if (!this._throwParticleDescriptors[i].ParticleEmmiter.isPlaying)
						this._throwParticleDescriptors[i].ParticleEmmiter.Play();
				}
			}
			else
			{
				for (int j = 0; j < this._diggParticleDescriptors.Count; j++)
				{
					if (!this._diggParticleDescriptors[j].ParticleEmmiter.isPlaying)
						this._diggParticleDescriptors[j].ParticleEmmiter.Play();
				}
			}
		}
		// Every change, whether or not it played anything, restarts the quiet period that Update
		// measures and re-enables this component.
		this._lastTime = Time.timeSinceLevelLoad;
		this.enabled = true;
	}

	private void Update()
	{
		// With particleOffsetTime 2, a last change at 10 s stops the dig and throw emitters in any
		// frame after 12 s.
		if (Time.timeSinceLevelLoad - (this._lastTime) > this.particleOffsetTime)
		{
			for (int j = 0; j < this._throwParticleDescriptors.Count; j++)
			{
				this._throwParticleDescriptors[j].ParticleEmmiter.Stop();
			}
			for (int k = 0; k < this._diggParticleDescriptors.Count; k++)
			{
				this._diggParticleDescriptors[k].ParticleEmmiter.Stop();
			}
		}

		// movementActive is set inside the loops, so with no movement descriptors it never
		// changes. Starting needs moving tracks or speed above the threshold; stopping needs
		// halted tracks or speed at or below it.
		if (!movementActive)
		{
			if ((_isTrackVehicle && TracksAreMoving()) || Mathf.Abs(_vehicleRigidboby.SpeedInKilometersPerHour()) > _vehicleSpeedThreshold)
			{
				foreach (var particle in this._movementParticleDescriptors)
				{
					particle.ParticleEmmiter.Play();
					movementActive = true;
				}
			}
		}
		else
		{
			if ((_isTrackVehicle && !TracksAreMoving()) || Mathf.Abs(_vehicleRigidboby.SpeedInKilometersPerHour()) <= _vehicleSpeedThreshold)
			{
				foreach (var particle in this._movementParticleDescriptors)
				{
					particle.ParticleEmmiter.Stop();
					movementActive = false;
				}
			}
		}
	}

	private bool TracksAreMoving()
	{
		// A nonzero value on either track counts as moving.
		return _trackController.LeftTrack != 0 || _trackController.RightTrack != 0;
	}

	private void OnDisable()
	{
		// Only the dig and throw emitters are stopped here; movement emitters keep their current
		// state.
		for (int i = 0; i < this._throwParticleDescriptors.Count; i++)
		{
			this._throwParticleDescriptors[i].ParticleEmmiter.Stop();
		}
		for (int j = 0; j < this._diggParticleDescriptors.Count; j++)
		{
			this._diggParticleDescriptors[j].ParticleEmmiter.Stop();
		}
	}

	public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
    }
 
    public void InitializeInScene()
    {
        _vehicleService.SubscribeVehicleReady(OnVehicleServiceReady);
        // If the environment is already ready, descriptors are configured now from whatever the
        // lists hold at this moment; otherwise EnvironmentReady does it later.
        if (_environmentService.IsServiceReady)
        {
            SubscribeParticlesSystems();
        }
        else
        {
            _environmentService.OnServiceReady += EnvironmentReady;
        }
    }

    public void FinalizeInScene()
    {
        // The field holds only the configuration found last by SubscribeToEnvironmentChange, so
        // only that one handler is removed.
        if(particleSystemEnvironmentConfiguration != null)
        {
            _environmentService.OnEnvConfiguration -= particleSystemEnvironmentConfiguration.OnEnvConfiguration;
        }
        

    }

    private void EnvironmentReady(IService service)
    {
        // A null service leaves this handler subscribed for a later call.
        if(service != null)
        {
            _environmentService.OnServiceReady -= EnvironmentReady;
            SubscribeParticlesSystems();
        }
    }

    private void SubscribeToEnvironmentChange(MiningParticleDescriptor miningParticleDescriptor)
    {
        // When a descriptor has a configuration, the current environment is applied to it at once,
        // and it then follows later changes.
        particleSystemEnvironmentConfiguration = miningParticleDescriptor.gameObject.GetComponent<ParticleSystemEnvironmentConfiguration>();
        if (ObjectUtil.IsNotNull(particleSystemEnvironmentConfiguration))
        {
            particleSystemEnvironmentConfiguration.OnEnvConfiguration(_environmentService.EnvironmentConfig);
            _environmentService.OnEnvConfiguration += particleSystemEnvironmentConfiguration.OnEnvConfiguration;
        }
    }

    private void SubscribeParticlesSystems()
    {
        for (int i = 0; i < _movementParticleDescriptors.Count; i++)
        {
            SubscribeToEnvironmentChange(_movementParticleDescriptors[i]);
        }
        for (int i = 0; i < _diggParticleDescriptors.Count; i++)
        {
            SubscribeToEnvironmentChange(_diggParticleDescriptors[i]);
        }
        for (int i = 0; i < _pushParticleDescriptors.Count; i++)
        {
            SubscribeToEnvironmentChange(_pushParticleDescriptors[i]);
        }
        for (int i = 0; i < _throwParticleDescriptors.Count; i++)
        {
            SubscribeToEnvironmentChange(_throwParticleDescriptors[i]);
        }
    }

}
