/*
 * Simulates a brake pressure reading from data bus events. The handlers subscribed in SetDataBus
 * move a private status between off, ignited, running and braking, and Sample turns that status
 * into the public brakePressure value. brakePressureBackup holds the last pressure built up while
 * running, and ignition, brake release and breakdown repair all restore it. SetVehiclePhysics
 * starts the timer that paces the build-up.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using VehicleDynamics.Sensor;
using VehiclePhysics;
using TellaDor.Services;

[System.Serializable]
public class BrakePressure : ISensor, IVehiclePhysicsReliant  {
	private enum VehicleStatus { OFF=0, IGNITED=1, RUNNING=2, BRAKING=3}

	public float minPressure;
	public float maxPressure = 12.0f;
	public float workingPressure = 9.0f;
	public float breakdownPressure = 4.0f;

	[HideInInspector]
	public float brakePressure;
	/// <summary>
	/// Last pressure reached by the build-up in Sample. Zero means nothing has been built up yet,
	/// so ignition leaves brakePressure as it is.
	/// </summary>
	private float brakePressureBackup = 0.0f;

	private bool _isEngineRunning;

	private float workingTime;

	private IDataBusService databus;

	private bool isBreakdown;
	private VehicleStatus status;
	private VehicleStatus statusBackup;


	public void SetDataBus(IDataBusService _databus)
	{
		databus = _databus;

		databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown); //Needs to be written first
		databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, Ignition);
		databus.SubscribeOnChangeValue(DataBusKey.FrontBrake, OnBrake);
		databus.SubscribeOnChangeValue(DataBusKey.HandBrake, OnBrake);
		databus.SubscribeOnChangeValue(DataBusKey.RearBrake, OnBrake);
		databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnRunning);
	}

	public void Sample()
	{
		if(status == VehicleStatus.OFF)
			return;

		if ((status == VehicleStatus.IGNITED) && (brakePressureBackup > 0)) {
			brakePressure = brakePressureBackup;
			return;
		}

		if (status == VehicleStatus.IGNITED)
			return;

		// While running and intact, pressure rises by 0.5 each time more than a second has passed
		// since workingTime. From 0 with workingPressure 9.0 this takes 18 steps, a bit over 18
		// seconds. The rise stops at the first value not below workingPressure.
		if (brakePressure < workingPressure && (status == VehicleStatus.RUNNING) && !isBreakdown) {
			if(Time.time - workingTime > 1.0f) {
				brakePressure += 0.5f;
				workingTime = Time.time;
				brakePressureBackup = brakePressure;
			}
		}

		else if (isBreakdown)
			brakePressure = breakdownPressure;

		// Braking at full pressure shows one unit below the stored value, so 9.0 becomes 8.0. The
		// backup is not lowered, and releasing the brake in OnBrake restores it.
		if (status == VehicleStatus.BRAKING && brakePressure >= workingPressure)
			brakePressure = brakePressureBackup - 1.0f;
	}

	private void OnVehicleBreakdown(DataBusObject dataBusObject) {
		if(dataBusObject.Value is Breakdown) {
			if(((Breakdown)dataBusObject.Value).IsBrokenDown) {
				// Only a brake failure sets the flag. Any write that reports no breakdown clears
				// it, restores the stored pressure and restarts the one-second timer.
				if(((Breakdown)dataBusObject.Value).Id == Id.BrakeFailure)
					isBreakdown = true;
			}else {
				isBreakdown = false;
				brakePressure = brakePressureBackup;
				workingTime = Time.time;
			}
		}
	}

	private void Ignition(DataBusObject dataBusObject)
	{
		// While status is RUNNING, key events are ignored, so only OnRunning can turn a running
		// engine off.
		if(status == VehicleStatus.RUNNING)
			return;

		if ((int)dataBusObject.Value < 0)
		{
			status = VehicleStatus.OFF;
			return;
		}

		if (isBreakdown)
			brakePressureBackup = breakdownPressure;

		status = VehicleStatus.IGNITED;

		if (brakePressureBackup > 0)
			brakePressure = brakePressureBackup;
	}

	private void OnRunning(DataBusObject dataBusObject) {
		if((bool)dataBusObject.Value)
			status = VehicleStatus.RUNNING;
		else
			status = VehicleStatus.OFF;

		_isEngineRunning = (bool)dataBusObject.Value;
	}

	private void OnBrake(DataBusObject dataBusObject)
	{
		if (_isEngineRunning)
			if (status == VehicleStatus.OFF || status == VehicleStatus.IGNITED)
				status = VehicleStatus.RUNNING;

		if (status == VehicleStatus.OFF || status == VehicleStatus.IGNITED || isBreakdown)
			return;

		// Brake values are read as a float first. A value of another type makes the cast throw,
		// and the handler then reads it as a bool with the same meaning.
		try {

			if ((float)dataBusObject.Value > 0f)
				status = VehicleStatus.BRAKING;
			else
			{
				status = VehicleStatus.RUNNING;
				brakePressure = brakePressureBackup;
			}
		}
		catch (System.Exception) {
			if ((bool)dataBusObject.Value) {
				status = VehicleStatus.BRAKING;
			}
			else {
				status = VehicleStatus.RUNNING;
				brakePressure = brakePressureBackup;
			}
		}
	}

	public void SetVehiclePhysics(VehicleBase vehiclebase)
	{
		workingTime = Time.time;
	}
}
