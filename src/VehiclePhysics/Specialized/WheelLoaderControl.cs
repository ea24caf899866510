/*
 * Drives a wheel loader's boom, bucket and articulated steering. Each fixed step scales all three
 * inputs by the share of requested hydraulic energy that was delivered, smooths them and shrinks
 * rates near the travel ends. It then adds them into positions: boom and bucket in 0..1, steering
 * in -1..1. These positions become joint target rotations, and the joints are reset to them on the
 * first step after enabling. LateUpdate copies the joint rotations onto visual transforms.
 */
using System;
using UnityEngine;
using NorvoVia;

namespace VehiclePhysics.Specialized
{
public class WheelLoaderControl : VehicleBehaviour
{
	[Header("Motion Limits")]
	public float				minBoomAngle;
	public float				maxBoomAngle = -84;

	[Space(5)]
	public float				lowMinBucketAngle = 14;
	public float				lowMaxBucketAngle = -50;
	public float				highMinBucketAngle = 129;
	public float				highMaxBucketAngle = 24;

	[Space(5)]
	public SteeringMode			steeringMode = SteeringMode.Relative;
	public float				maxSteeringAngle = 34;

	[Space(5)]
	[Range(0, 0.5f)]
	public float				boomLimitSmoothing = 0.15f;
	
	[Range(0, 0.5f)]
	public float				bucketLimitSmoothing = 0.15f;
	
	[Range(0, 0.5f)]
	public float				steeringLimitSmoothing = 0.15f;
	
	[Header("Motion Rates")]
	[Range(0,2)]
	public float				boomRate = 0.3f;

	[Range(0,2)]
	public float				bucketRate = 0.6f;

	[Range(0,2)]
	public float				steeringRate = 1;

	[Header("Startup")]
	[Range(0,1)]
	public float				startBoomPosition = 0.1f;

	[Range(0,1)]
	public float				startBucketPosition = 0.6f;

	[Header("Inputs")]
	[Range(-1,1)]
	public float				boomInput;

	[Range(-1,1)]
	public float				bucketInput;

	[Header("Input Smoothing")]
	public float				boomInputSensitivity = 3;
	public float				boomInputGravity = 3;

	[Space(3)]
	public float				bucketInputSensitivity = 5;
	public float				bucketInputGravity = 5;

	[Space(3)]
	
	public float				steeringInputSensitivity = 3;
	public float				steeringInputGravity = 3;

	[Header("Energy consumption")]
	public bool					useEnergyProvider = false;
	public float				maxEnergyConsumption = 100000;
	public int					providerPriority = 1;

	[Header("Debug")]
	public bool					showDebugLabels;

	public VPVehicleJoint		steeringJoint;
	public Transform			steeringTransform;
	public VPVehicleJoint		boomJoint;
	public Transform			boomTransform;
	public VPVehicleJoint		bucketJoint;
	public Transform			bucketTransform;

	float				m_boomPosition;
	float				m_bucketPosition;
	float				m_steeringPosition;
	bool				m_firstRun;

	float				m_effectiveBoomInput;
	float				m_effectiveBucketInput;
	float				m_effectiveSteeringInput;

	EnergyProvider.Output		m_energyOutput;

	public float boomPosition
	{
		get { return m_boomPosition; }
	}
	
	public float bucketPosition
	{
		get { return m_bucketPosition; }
	}

	public float steeringPosition
	{
		get { return m_steeringPosition; }
	}

	// VehicleBehaviour functions

	public override void OnEnableVehicle ()
	{
		// Steering position is not reset, so it keeps its last value across a disable and enable.
		m_boomPosition = startBoomPosition;
		m_bucketPosition = startBucketPosition;
		m_effectiveBoomInput = 0.0f;
		m_effectiveBucketInput = 0.0f;
		m_effectiveSteeringInput = 0.0f;
		m_firstRun = true;

		if (useEnergyProvider) {
			var energyProvider = vehicle.GetInternalObject(typeof(EnergyProvider)) as EnergyProvider;

			if (energyProvider != null) {
				m_energyOutput = new EnergyProvider.Output();
				energyProvider.RegisterOutput (providerPriority, m_energyOutput);
			} else {
				m_energyOutput = null;
				DebugLogWarning ("This vehicle doesn't have an energy provider. Hydraulic systems will work without restrictions");
			}
		} else {
			m_energyOutput = null;
		}
	}

	public override void FixedUpdateVehicle ()
	{
		// The channel stores steering scaled by 10000, so 10000 reads as 1.
		float steerInput = vehicle.data.Get (Channel.Input, InputData.Steer) / 10000.0f;

		// In absolute positioning, read steering input as an absolute steering position

		if (steeringMode == SteeringMode.Absolute) {
			// A target of 0.5 from position 0.3 at rate 1 with a 0.02 s step gives 0.2/1/0.02 =
			// 10, clamped to 1. Closer than 0.02 to the target the result drops below full, so
			// steering eases in.
			steerInput = steeringRate > 0.0f ? Mathf.Clamp ((steerInput - m_steeringPosition) / steeringRate / Time.deltaTime, -1.0f, 1.0f) : 0;
		}

		// Adjust actuator inputs to match the control unit's current output

		float efficiency;

		if (m_energyOutput != null) {
			// Demand is the maximum times the mean absolute input: boom 1, bucket 0 and steer 0.5
			// with 100000 give 50000.
			float demand = m_energyOutput.maximum * (
				MathUtility.FastAbs(boomInput) +
				MathUtility.FastAbs(bucketInput) +
				MathUtility.FastAbs(steerInput)
				) / 3.0f;

			m_energyOutput.demanded = demand;
			m_energyOutput.maximum = maxEnergyConsumption;
			// If 25000 of 50000 is delivered, efficiency 0.5 halves every input. Zero demand means
			// all inputs are zero, so an efficiency of 0 changes nothing.
			efficiency = m_energyOutput.demanded > 0 ? m_energyOutput.delivered / m_energyOutput.demanded : 0;
		} else {
			efficiency = 1.0f;
		}


		// Filter inputs

		m_effectiveBoomInput = InputUtility.GetBipolarAxis(m_effectiveBoomInput, boomInput * efficiency, boomInputSensitivity, boomInputGravity);
		m_effectiveBucketInput = InputUtility.GetBipolarAxis(m_effectiveBucketInput, bucketInput * efficiency, bucketInputSensitivity, bucketInputGravity);
		m_effectiveSteeringInput = InputUtility.GetBipolarAxis(m_effectiveSteeringInput, steerInput * efficiency, steeringInputSensitivity, steeringInputGravity);

		//  Clamp rates based on input and current position

		float boomRateClamped = ClampRate (boomRate, m_boomPosition, m_effectiveBoomInput, boomLimitSmoothing);
		float bucketRateClamped = ClampRate (bucketRate, m_bucketPosition, m_effectiveBucketInput, bucketLimitSmoothing);
		float steerRateClamped = ClampAxisRate (steeringRate, m_steeringPosition, m_effectiveSteeringInput, steeringLimitSmoothing);


		// Actuate boom and shovel

		m_boomPosition = Mathf.Clamp01 (m_boomPosition + m_effectiveBoomInput * boomRateClamped * Time.deltaTime);
		m_bucketPosition = Mathf.Clamp01 (m_bucketPosition + m_effectiveBucketInput * bucketRateClamped * Time.deltaTime);

		UpdateLoaderRig (m_boomPosition, m_bucketPosition);


		// Actuate steering

		m_steeringPosition = Mathf.Clamp (m_steeringPosition + m_effectiveSteeringInput * steerRateClamped * Time.deltaTime, -1.0f, 1.0f);

		if (steeringJoint != null) {
			// Position 1 with a 34° maximum gives -34° about the vertical axis, applied on top of
			// the joint's reference and original rotations.
			Quaternion targetRotation = Quaternion.AngleAxis (-(m_steeringPosition * maxSteeringAngle), Vector3.up) *
				steeringJoint.referenceRotation * steeringJoint.originalRotation;

			steeringJoint.targetRotation = targetRotation;

			// ResetTargetRotation is called only on the first step after enable, as for the boom
			// and bucket.
			if (m_firstRun) {
				steeringJoint.ResetTargetRotation (targetRotation);
			}
		}

		m_firstRun = false;
	}


	// Unity Events

	void LateUpdate ()
	{
		if (boomJoint != null && boomTransform != null) {
			boomTransform.localRotation = boomJoint.transform.localRotation;
		}

		if (bucketJoint != null && bucketTransform != null) {
			bucketTransform.localRotation = bucketJoint.transform.localRotation;
		}

		if (steeringJoint != null && steeringTransform != null) {
			steeringTransform.localRotation = steeringJoint.transform.localRotation;
		}
	}


	// Internals

	float ClampRate (float rate, float position, float input, float smoothing)
	{
		if (input >= 0)
			position = 1.0f - position;

		float timeStep = 0.5f / Time.deltaTime;
		float maxRate = Mathf.Min (position / smoothing, timeStep);

		return Mathf.Clamp (rate, -maxRate, maxRate);
	}

	/// <summary>
	/// Same limit for travel in -1..1: the distance to +1 is 1 - position and to -1 is 1 +
	/// position. At -0.9 moving negative with smoothing 0.15, the limit is 0.1/0.15 ≈ 0.67.
	/// </summary>
	float ClampAxisRate (float rate, float position, float input, float smoothing)
	{
		if (input >= 0f)
			position = 1.0f - position;
		else
			position = 1.0f + position;

		float timeStep = 0.5f / Time.deltaTime;
		float maxRate = Mathf.Min (position / smoothing, timeStep);

		return Mathf.Clamp (rate, -maxRate, maxRate);
	}

	void UpdateLoaderRig (float elevatorPosition, float shovelPosition)
	{
		// Boom

		if (boomJoint != null) {
			// A minimum of 0 and maximum of -84 at position 0.5 give -42, negated to 42° about the
			// local x axis.
			float boomAngle = Mathf.Lerp (minBoomAngle, maxBoomAngle, elevatorPosition);
			Quaternion rotation = Quaternion.AngleAxis (-boomAngle, Vector3.right);
			Quaternion targetRotation = rotation * boomJoint.referenceRotation * boomJoint.originalRotation;

			boomJoint.targetRotation = targetRotation;

			if (m_firstRun) {
				boomJoint.ResetTargetRotation (targetRotation);
			}
		}


		// Bucket

		if (bucketJoint != null) {
			// The bucket limits follow the boom: at boom 0.5 the range is 71.5 to -13, and bucket
			// 0.6 gives 71.5 + 0.6 × (-84.5) = 20.8°.
			float minBucketAngle = Mathf.Lerp (lowMinBucketAngle, highMinBucketAngle, elevatorPosition);
			float maxBucketAngle = Mathf.Lerp (lowMaxBucketAngle, highMaxBucketAngle, elevatorPosition);
			float bucketAngle = Mathf.Lerp (minBucketAngle, maxBucketAngle, shovelPosition);

			Quaternion rotation = Quaternion.AngleAxis (-bucketAngle, Vector3.right);
			Quaternion targetRotation = rotation * bucketJoint.referenceRotation * bucketJoint.originalRotation;

			bucketJoint.targetRotation = targetRotation;

			if (m_firstRun) {
				bucketJoint.ResetTargetRotation (targetRotation);
			}
		}
	}


	/// <summary>
	/// Relative treats steer input as a rate; Absolute treats it as a target steering position.
	/// </summary>
	public enum SteeringMode
	{
		Relative,
		Absolute
	}
}
}
