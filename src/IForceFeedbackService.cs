using System;

/// <summary>
/// The force-feedback steering wheel: start it, switch and lock the feedback, and feed it the
/// vehicle's wheel, road and dynamics values and vibrations. InitStatusCode is the device's
/// start-up result.
/// </summary>
public interface IForceFeedbackService
{
	int InitStatusCode { get; }

	void StartForceFeedback(Action<bool> startedAction);
	void SetFBBActive(bool active);
	void SetFBBLock(bool locked);
	void SetVehicleStarted(bool started);
	void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType);
	void UpdateRoad(float friction, float rugosity);
	void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock);
	void SetWheelVibration(float intensity);
	void SetBrakeVibration(float intensity);
	void SetGearboxLocked(bool isLocked);
}
