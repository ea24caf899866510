/*
 * Drives force feedback through the Babel layer. StartForceFeedback initialises BabelInput and
 * reports the outcome. Wheel, road and dynamic updates plus the active, lock and started flags go
 * to SMKBabel's FFB functions, with bools sent as 1 or 0. Vibrations and the gear lock are written
 * as button values on BabelInput signals.
 */
using System;
using TellaDor.Services;
using UnityEngine;

public class ForceFeedbackService : IForceFeedbackService
{
	public void StartForceFeedback(Action<bool> startedAction)
	{
		// Initialisation runs synchronously, so the callback gets its result before
		// StartForceFeedback returns.
		startedAction(BabelInput.InitializeBabel() == true);
	}

	public int InitStatusCode
    {
		get
        {
            // Exposes the code BabelInput recorded for its last initialisation attempt.
            return BabelInput.InitBabelCode;
        }
    }

	public void SetFBBActive(bool active)
	{
        // Convert.ToInt32 turns true into 1 and false into 0 for the SMKBabel call.
        SMKBabel.FFB_setActive(Convert.ToInt32(active));
	}

	public void SetFBBLock(bool locked)
	{
        SMKBabel.FFB_setLock(Convert.ToInt32(locked));
    }
	
	public void SetVehicleStarted(bool started)
	{
        SMKBabel.FFB_setVehicleStarted(Convert.ToInt32(started));
    }
	
	public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
	{
        // Values are passed through unchanged; no range is enforced here.
        SMKBabel.FFB_updateWheelParameters(leftPressure, rightPressure, wheelType);
    }
   
	public void UpdateRoad(float friction, float rugosity)
	{
        SMKBabel.FFB_updateRoadParameters(friction, rugosity);
    }

	public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
	{
        SMKBabel.FFB_updateDynamicParameters(speed, leftLateralForce, leftShock, rightLateralForce, rightShock);
    }
    
	public void SetWheelVibration(float intensity)
	{
		// Intensity is written unchanged as the button value; no clamping is done here.
		BabelInput.SetButtonValue(BabelSignal.WheelVibration, intensity);
	}

	public void SetGearVibration(float intensity)
	{
		BabelInput.SetButtonValue(BabelSignal.GearVibration, intensity);
	}

	public void SetBrakeVibration(float intensity)
	{
		BabelInput.SetButtonValue(BabelSignal.BrakeVibration, intensity);
	}

	public void SetClucthVibration(float intensity)
	{
		BabelInput.SetButtonValue(BabelSignal.ClutchVibration, intensity);
	}

	public void SetRPMVibration(float intensity)
	{
		BabelInput.SetButtonValue(BabelSignal.RPMVibration, intensity);
	}
	
	public void SetGearboxLocked(bool isLocked)
	{
		// Convert.ToSingle gives 1 for locked and 0 for unlocked.
		BabelInput.SetButtonValue(BabelSignal.GearLock, Convert.ToSingle(isLocked));
	}
}
