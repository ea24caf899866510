/*
 * Implements IPlatformService so that startup succeeds at once with true. Every motion and rumble
 * call does nothing and IsPlatfomInitialized returns false.
 */
using System;
using UnityEngine;

public class FakePlatformService : IPlatformService
{
	public void StartPlatform(Action<bool> startedAction, int mode)
	{
		startedAction(true);
	}

	public int InitStatusCode
    {
		get
        {
			// Reports a fixed status of 0 instead of reading a device handler's code.
			return 0;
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

	public void UpdateAcceleration(Vector3 acceleration)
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
