/*
 * Switches the Light on this GameObject from environment updates: after Zenject injection it
 * listens to OnEnvConfiguration, turns the light on for sunny daytime and off otherwise, and
 * unsubscribes on destroy.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;

public class DeformableSurfaceLight : MonoBehaviour
{
	private IEnvironmentService _envService;
	private Light _light;

	[Inject]
    private void Inject(IOrchestrator o, IEnvironmentService e)
	{
		_envService = e;
		_envService.OnEnvConfiguration += OnEnvConfiguration;
		_light = gameObject.GetComponent<Light>();
	}

	void OnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
	{
		// Both conditions must hold; night or any non-sunny weather disables the light.
		if(environmentConfiguration.CurrentDaytime == EnvironmentParams.TDaytime.DAY && environmentConfiguration.CurrentWeather == EnvironmentParams.TWeather.SUNNY)
		{
			EnabledLight(true);
		}
		else
		{
			EnabledLight(false);
		}
	}

	void EnabledLight(bool enabled)
	{
		_light.enabled = enabled;
	}

	void OnDestroy()
	{
		_envService.OnEnvConfiguration -= OnEnvConfiguration;
	}
}
