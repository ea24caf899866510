/*
 * Defines a custom performance chart with three channels, yaw rate, speed and first-wheel steer
 * angle, and writes one sample to each whenever the chart records.
 */
using UnityEngine;
using VehiclePhysics;
using NorvoVia;

public class RalleriaDiagnosticsChart : PerformanceChart
{
	VehiclePhysics.DataLogger.Channel angularSpeed;
	VehiclePhysics.DataLogger.Channel speed;
	VehiclePhysics.DataLogger.Channel wheel;

	public override string Title()
	{
		return "Ralleria Diagnosis";
	}

	public override void SetupChannels()
	{
		angularSpeed = dataLogger.NewChannel("Angular Speed", GColor.yellow, 8.0f);
		angularSpeed.scale = 3;
		angularSpeed.valueFormat = "0.0 rad/s";

		speed = dataLogger.NewChannel("Speed", GColor.cyan, 4.0f);
		// The scale is 5 / maxSpeed, so a speed equal to reference.maxSpeed plots at 5; with
		// maxSpeed 50, a speed of 25 plots at 2.5.
		speed.scale = 1.0f / reference.maxSpeed * 5.0f;
		speed.valueFormat = "0.0 m/s";

		wheel = dataLogger.NewChannel("Wheel", GColor.red, 0.0f);
		wheel.valueFormat = "0.0 º";
		wheel.scale = 0.020f;
	}

	public override void RecordData()
	{
		// Various stats

		angularSpeed.Write(vehicle.cachedRigidbody.angularVelocity.y);

		// The stored value is divided by 1000 to give meters per second, so 25000 becomes 25 m/s.
		float metersPerSecond = vehicle.data.Get(1)[0] / 1000f;
		speed.Write(metersPerSecond);

		// Steer angle
		var wheelState = vehicle.wheelState[0];
		wheel.Write(wheelState.steerAngle);

	}

}
