/*
 * Implements IForceFeedbackService without driving any device: StartForceFeedback reports failure
 * at once by calling the callback with false, every setter ignores its arguments, and
 * InitStatusCode still passes through BabelInput's status code.
 */
using UnityEngine;
using System;

public class CheckForcefeedbackService : IForceFeedbackService
{
	public void StartForceFeedback(Action<bool> startedAction)
	{
		startedAction(false);
	}

	/// <summary>
	/// Reads BabelInput.InitBabelCode even though this class never starts BabelInput, so the value
	/// is whatever BabelInput last recorded elsewhere.
	/// </summary>
	public int InitStatusCode
    {
		get
        {
            return BabelInput.InitBabelCode;
        }
    }

	public void SetFBBActive(bool active)
	{
	}

	public void SetFBBLock(bool locked)
	{
    }
	
	public void SetVehicleStarted(bool started)
	{
    }
	
	public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
	{
    }
   
	public void UpdateRoad(float friction, float rugosity)
	{
    }

	public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
	{
    }

	public void SetWheelVibration(float intensity)
	{
	}

	public void SetGearVibration(float intensity)
	{
	}

	public void SetBrakeVibration(float intensity)
	{
	}

	public void SetClucthVibration(float intensity)
	{
	}

	public void SetRPMVibration(float intensity)
	{
	}
	
	public void SetGearboxLocked(bool isLocked)
	{
	}
}
