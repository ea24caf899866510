/*
 * Decides from the injected hardware configuration whether a motion platform counts as started,
 * and otherwise drives nothing. Motion, rumble and state calls do nothing, IsPlatfomInitialized
 * returns false and GetCurrentAcceleration returns zero.
 */
using System;
using TellaDor.Services.HardwareService;
using UnityEngine;
using Zenject;

public class CheckPlatformService : IPlatformService
{
	/// <summary>
	/// Filled by Zenject injection; StartPlatform dereferences it, so it must not be called before
	/// injection has run.
	/// </summary>
	[Inject]
	private IHardwareService _hardwareService;

	public void StartPlatform(Action<bool> startedAction, int mode)
	{
		HardwareConfigParam configParam;

        // Reports failure when the config has no "PlatformType" entry or its DeviceName is
        // "JALTALOR3DOF"; any other device name reports success. The mode argument plays no part.
        if (!_hardwareService.HardwareConfig.TryGetValue("PlatformType", out configParam) || configParam.DeviceName == "JALTALOR3DOF")
        {
            startedAction(false);
        }
        else
        {
            startedAction(true);
        }
	}

	public int InitStatusCode
    {
		get
        {
			return SMK3DOFHandler.Init3DOFCode;
        }
    }

	public void StopPlatform()
	{
	}
	
	public bool IsPlatfomInitialized()
	{
		return false;
	}
	
	public void ToInitialPosition()
	{
	}

	public void UpdatePitch(float roll, float pitch)
	{
	}

	public void UpdateAcceleration(float x, float y, float z)
	{
	}

	public void UpdateAcceleration(UnityEngine.Vector3 acceleration)
	{
	}
	
	public Vector3 GetCurrentAcceleration()
	{
		return Vector3.zero;
	}
	
	public void PlayRumble(RumbleType type, float intensity)
	{		
	}
	
	public void StopRumble()
	{
	}

	public void SetPlatformState(int value)
	{
	}
}
