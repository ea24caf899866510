using System;
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

/// <summary>
/// The project's traffic car on top of the traffic system's simple car: it keeps the car's
/// graphics and physics descriptors and its size offset, and turns the dipped lights on at dusk,
/// night and dawn and in bad weather while it follows the environment.
/// </summary>
public class JALTALORTrafficSimpleCar : TSSimpleCar
{
    /// <summary>
    /// A group of lamps: their objects and their light components.
    /// </summary>
    [Serializable]
    public class VehicleLights
    {
        public List<GameObject> LightGameObject = new List<GameObject>();
        public List<Light> LightsComponents = new List<Light>();

        public bool IsOn { get; private set; }

        public void SetOn(bool on)
        {
            IsOn = on;
            foreach (var go in LightGameObject)
            {
                if (ObjectUtil.IsNotNull(go))
                    go.SetActive(on);
            }
            foreach (var lightComponent in LightsComponents)
            {
                if (ObjectUtil.IsNotNull(lightComponent))
                    lightComponent.enabled = on;
            }
        }
    }

    public VehicleLights DipLights = new VehicleLights();

    public JALTALORTrafficVehicleGraphicsDescriptor GraphicsDescriptor { get; set; }
    public JALTALORTrafficVehiclePhysicsDescriptor PhysicsDescriptor { get; set; }

    /// <summary>
    /// Distance from the car's root to the back of its collider along its length.
    /// </summary>
    public float OffsetVehicleToBack { get; set; }

    [InjectOptional] private IEnvironmentService _environmentService;
    private bool _followsEnvironment;

    /// <summary>
    /// Starts following the environment (and applies the current one).
    /// </summary>
    public void Initialize()
    {
        if (_environmentService == null || _followsEnvironment)
            return;
        _followsEnvironment = true;
        _environmentService.OnEnvConfiguration += OnEnvConfiguration;
        OnEnvConfiguration(_environmentService.EnvironmentConfig);
    }

    /// <summary>
    /// Stops following the environment and turns the lights off (the car leaves the road).
    /// </summary>
    public void NoEnviromentEvent()
    {
        if (_followsEnvironment && _environmentService != null)
            _environmentService.OnEnvConfiguration -= OnEnvConfiguration;
        _followsEnvironment = false;
        DipLights.SetOn(false);
    }

    private void OnEnvConfiguration(IEnvironmentConfiguration configuration)
    {
        if (configuration == null)
            return;
        bool dark = configuration.CurrentDaytime != EnvironmentParams.TDaytime.DAY;
        bool badWeather = configuration.CurrentWeather != EnvironmentParams.TWeather.SUNNY
                          && configuration.CurrentWeather != EnvironmentParams.TWeather.CLOUDY;
        DipLights.SetOn(dark || badWeather);
    }

    void OnDestroy()
    {
        if (_followsEnvironment && _environmentService != null)
            _environmentService.OnEnvConfiguration -= OnEnvConfiguration;
    }
}
