using System;
using UnityEngine;
using NorvoVia;

namespace VehiclePhysics.Specialized
{
/*
 * Joint-driven excavator/loader control addon with support for hydraulic energy consumption.
 * Originally developed for the Light Fingers demo scene.
 */

public class ExcavatorLoaderControl: VehicleBehaviour
{
	// Parameters

	[Header("Rig & Visuals")]
	public VPVehicleJoint swingJoint;
	public Transform swingTransform;
	public VPVehicleJoint boomJoint;
	public Transform boomTransform;
	public VPVehicleJoint armJoint;
	public Transform armTransform;
	public VPVehicleJoint rearBucketJoint;
	public Transform rearBucketTransform;
	public VPVehicleJoint frontBucketJoint;
	public Transform frontBucketTransform;

	[Header("Motion Limits")]
	public bool swingLimit;
	public float minSwingAngle = -90.0f;
	public float maxSwingAngle = +90.0f;
	[Space(5)]
	public float minBoomAngle = 0.0f;
	public float maxBoomAngle = 100.0f;
	public float minArmAngle = 0.0f;
	public float maxArmAngle = 100.0f;
	[Space(5)]
	public float lowMinRearBucketAngle = 0.0f;
	public float highMinRearBucketAngle = 0.0f;
	public float lowMaxRearBucketAngle = 150.0f;
	public float highMaxRearBucketAngle = 150.0f;
	[Space(5)]
	public float minFrontBucketAngle = 0.0f;
	public float maxFrontBucketAngle = 60.0f;
	public AutoLevelingMode autoLevelingMode = AutoLevelingMode.LevelCylinder;

	[Header("Motion Rates")]
	public float swingRate = 0.1f;
	[Space(3)]
	public float boomContractRate = 0.2f;
	public float boomExtendRate = 0.2f;
	[Space(3)]
	public float armContractRate = 0.3f;
	public float armExtendRate = 0.3f;
	[Space(3)]
	public float rearBucketContractRate = 0.3f;
	public float rearBucketExtendRate = 0.3f;
	[Space(3)]
	public float frontBucketContractRate = 0.5f;
	public float frontBucketExtendRate = 0.5f;
	[Space(3)]
	public float autoLeveledMotionRate = 1.5f;

	[Header("Startup")]
	[Range(0.0f, 1.0f)] public float swingStartPosition = 0.0f;
	[Range(0.0f, 1.0f)] public float boomStartPosition = 0.5f;
	[Range(0.0f, 1.0f)] public float armStartPosition = 0.5f;
	[Range(0.0f, 1.0f)] public float rearBucketStartPosition = 0.5f;
	[Range(0.0f, 1.0f)] public float frontBucketStartPosition = 0.0f;
	public bool enableAutoLeveling = false;

	[Header("Energy consumption")]
	public bool useEnergyProvider;
	public float maxSwingEnergy = 100000.0f;
	public float maxHydrodynamicsEnergy = 100000.0f;
	public int swingPriority = 1;
	public int hydrodynamicsPriority = 2;

	[Header("Input Smoothing")]
	public float swingInputSensitivity = 1.0f;
	public float swingInputGravity = 1.0f;
	[Space(3)]
	public float boomInputSensitivity = 3.0f;
	public float boomInputGravity = 3.0f;
	[Space(3)]
	public float armInputSensitivity = 4.0f;
	public float armInputGravity = 4.0f;
	[Space(3)]
	public float rearBucketInputSensitivity = 5.0f;
	public float rearBucketInputGravity = 5.0f;
	[Space(3)]
	public float frontBucketInputSensitivity = 8.0f;
	public float frontBucketInputGravity = 8.0f;

	[Header("Inputs")]
	[Range(-1.0f, 1.0f)] public float swingInput;
	[Range(-1.0f, 1.0f)] public float boomInput;
	[Range(-1.0f, 1.0f)] public float armInput;
	[Range(-1.0f, 1.0f)] public float rearBucketInput;
	[Range(-1.0f, 1.0f)] public float frontBucketInput;

	[Header("Debug")]
	public bool showDebugLabels = false;

	// Runtime state

	float m_swingPosition;
	float m_boomPosition;
	float m_armPosition;
	float m_rearBucketPosition;
	float m_frontBucketPosition;

	public float swingPosition { get { return m_swingPosition; } }
	public float boomPosition { get { return m_boomPosition; } }
	public float armPosition { get { return m_armPosition; } }
	public float rearBucketPosition { get { return m_rearBucketPosition; } }
	public float frontBucketPosition { get { return m_frontBucketPosition; } }

	public bool autoLeveling
	{
		get
		{
			// Reports off until the first fixed step has captured the reference geometry.
			return m_autoLeveling && isActiveAndEnabled && !m_firstRun;
		}
		set
		{
			// Requests are ignored until the reference geometry exists and every anchor it needs
			// is assigned.
			if (!isActiveAndEnabled || m_firstRun || !autoLevelingSupported)
				return;

			// On engage up, set up the target vector of the auto leveling behaviour

			if (value)
			{
				// Engaging starts from the bucket's current planar position so the bucket does not
				// jump.
				m_autoLevelingPosition = GetBucketPosition();
			}

			// Simply toggle autoleveling off/on

			m_autoLeveling = value;
		}
	}

	public bool autoLevelingSupported
	{
		get
		{
			return
				boomJoint != null && armJoint != null && rearBucketJoint != null && 
				boomJoint.thisAnchor != null && boomJoint.otherAnchor != null && 
				armJoint.otherAnchor != null && rearBucketJoint.otherAnchor != null;
		}
	}

	bool m_firstRun;
	float m_effectiveSwingInput;
	float m_effectiveBoomInput;
	float m_effectiveArmInput;
	float m_effectiveRearBucketInput;
	float m_effectiveFrontBucketInput;

	EnergyProvider.Output m_swingEnergyOutput;
	EnergyProvider.Output m_hydrodynamicsEnergyOutput;

	bool m_autoLeveling;
	float m_boomLen;
	float m_armLen;
	float m_boomReferenceAngle;
	float m_armReferenceAngle;
	Vector2 m_autoLevelingPosition = Vector2.zero;

	// VehicleBehaviour hook implementation

	public override void OnEnableVehicle ()
	{
		// Initialize state and inputs

		m_swingPosition = swingStartPosition;
		m_boomPosition = boomStartPosition;
		m_armPosition = armStartPosition;
		m_rearBucketPosition = rearBucketStartPosition;
		m_frontBucketPosition = frontBucketStartPosition;

		m_effectiveSwingInput = 0.0f;
		m_effectiveBoomInput = 0.0f;
		m_effectiveArmInput = 0.0f;
		m_effectiveRearBucketInput = 0.0f;
		m_effectiveFrontBucketInput = 0.0f;

		m_autoLeveling = false;

		m_firstRun = true;

		// Outputs

		if (useEnergyProvider)
		{
			EnergyProvider provider = vehicle.GetInternalObject(typeof(EnergyProvider)) as EnergyProvider;
			if (provider != null)
			{
				m_swingEnergyOutput = new EnergyProvider.Output();
				m_hydrodynamicsEnergyOutput = new EnergyProvider.Output();
				provider.RegisterOutput(swingPriority, m_swingEnergyOutput);
				provider.RegisterOutput(hydrodynamicsPriority, m_hydrodynamicsEnergyOutput);
			}
			else
			{
				m_swingEnergyOutput = m_hydrodynamicsEnergyOutput = null;
				DebugLogWarning("This vehicle doesn't have an energy provider. Hydraulic systems will work without restrictions");
			}
		}
		else
		{
			// Energy providers disabled

			m_swingEnergyOutput = m_hydrodynamicsEnergyOutput = null;
		}
	}

	public override void FixedUpdateVehicle ()
	{
		// Process the energy requirements of the swing joint
			
		float swingEnergyEfficiency = 1.0f;
		if (m_swingEnergyOutput != null)
		{
			// Put swing energy constraint during the FixedUpdate because it just a small peak,
			// no known ramping ranges like with the hydrodynamic systems.

			m_swingEnergyOutput.maximum = maxSwingEnergy;
			m_swingEnergyOutput.demanded = m_swingEnergyOutput.maximum * MathUtility.FastAbs(swingInput);
			// Efficiency is the delivered share of demand. With no demand it is 0, which is
			// harmless because the input it scales is also 0.
			swingEnergyEfficiency = m_swingEnergyOutput.demanded > 0.0f ? m_swingEnergyOutput.delivered / m_swingEnergyOutput.demanded : 0.0f;
		}

		// Drive the swing motion

		m_effectiveSwingInput = InputUtility.GetBipolarAxis(
			m_effectiveSwingInput, swingInput * swingEnergyEfficiency, swingInputSensitivity, swingInputGravity);

		// With the limit on, the position stays in 0..1 and maps to the min..max angles; without
		// it the position is unbounded and each unit is one full turn.
		if (swingLimit)
			m_swingPosition = Mathf.Clamp01(m_swingPosition + m_effectiveSwingInput * swingRate * Time.deltaTime);
		else
			m_swingPosition += m_effectiveSwingInput * swingRate * Time.deltaTime;

		// Process the energy requirements of the attachments

		float hydrodynamicsEnergyEfficiency = 1.0f;
		if (m_hydrodynamicsEnergyOutput != null)
		{
			m_hydrodynamicsEnergyOutput.maximum = maxHydrodynamicsEnergy;
			// Demand is the average of the four attachment inputs. Boom at full input and the rest
			// idle asks for a quarter of the maximum.
			m_hydrodynamicsEnergyOutput.demanded = m_hydrodynamicsEnergyOutput.maximum *
				(MathUtility.FastAbs(boomInput) + MathUtility.FastAbs(armInput) + MathUtility.FastAbs(rearBucketInput) + MathUtility.FastAbs(frontBucketInput)) / 4.0f;
			hydrodynamicsEnergyEfficiency = m_hydrodynamicsEnergyOutput.demanded > 0.0f ? m_hydrodynamicsEnergyOutput.delivered / m_hydrodynamicsEnergyOutput.demanded : 0.0f;
		}

		// Drive the loader motion

		m_effectiveBoomInput = InputUtility.GetBipolarAxis(
			m_effectiveBoomInput, boomInput * hydrodynamicsEnergyEfficiency, boomInputSensitivity, boomInputGravity);
		
		// Every attachment shares one hydraulic efficiency factor, so a shortfall slows boom, arm
		// and both buckets by the same ratio.
		m_effectiveArmInput = InputUtility.GetBipolarAxis(
			m_effectiveArmInput, armInput * hydrodynamicsEnergyEfficiency, armInputSensitivity, armInputGravity);

		m_effectiveRearBucketInput = InputUtility.GetBipolarAxis(
			m_effectiveRearBucketInput, rearBucketInput * hydrodynamicsEnergyEfficiency, rearBucketInputSensitivity, rearBucketInputGravity);
		
		m_effectiveFrontBucketInput = InputUtility.GetBipolarAxis(
			m_effectiveFrontBucketInput, frontBucketInput * hydrodynamicsEnergyEfficiency, frontBucketInputSensitivity, frontBucketInputGravity);

		// Automatic leveling of attachments. Boom and arm inputs drive the bucket position.

		if (m_autoLeveling && !m_firstRun)
		{
			switch (autoLevelingMode)
			{
			case AutoLevelingMode.LevelCylinder:

				LevelCylinderAutoLeveling();
				break;
		
			case AutoLevelingMode.InverseKinematics:

				InverseKinematicsAutoLeveling();
				break;
			}
		}
		else
		{
			// Manual control of the attachments
	
			ApplyInput(ref m_boomPosition, m_effectiveBoomInput, boomContractRate, boomExtendRate);
			ApplyInput(ref m_armPosition, m_effectiveArmInput, armContractRate, armExtendRate);
		}

		// Attachments update and control

		ApplyInput(ref m_rearBucketPosition, m_effectiveRearBucketInput, rearBucketContractRate, rearBucketExtendRate);
		ApplyInput(ref m_frontBucketPosition, m_effectiveFrontBucketInput, frontBucketContractRate, frontBucketExtendRate);

		if (swingJoint != null)
		{
			// Angles are negated so a positive position turns the joint the way the angle fields
			// describe; the same convention applies to every joint below.
			Quaternion swingRotation = Quaternion.AngleAxis(
				-(
					swingLimit ? Mathf.Lerp(minSwingAngle, maxSwingAngle, m_swingPosition) :
					360.0f * m_swingPosition
				),
				Vector3.up
			);

			Quaternion swingJointRotation = swingRotation * swingJoint.referenceRotation * swingJoint.originalRotation;
			swingJoint.targetRotation = swingJointRotation;
			// On the first step the joint is snapped to the start pose rather than driven there
			// from its rest orientation.
			if (m_firstRun)
				swingJoint.ResetTargetRotation(swingJointRotation);
		}

		UpdateAttachmentJoint(boomJoint, minBoomAngle, maxBoomAngle, m_boomPosition);
		UpdateAttachmentJoint(armJoint, minArmAngle, maxArmAngle, m_armPosition);

		if (rearBucketJoint != null)
		{
			// The bucket angle range depends on the arm position

			Quaternion bucketRotation = Quaternion.AngleAxis(
				-GetRearBucketAngle(m_rearBucketPosition, m_armPosition), 
				Vector3.right
			);

			Quaternion bucketJointRotation = bucketRotation * rearBucketJoint.referenceRotation * rearBucketJoint.originalRotation;
			rearBucketJoint.targetRotation = bucketJointRotation;
			if (m_firstRun)
				rearBucketJoint.ResetTargetRotation(bucketJointRotation);
		}

		UpdateAttachmentJoint(frontBucketJoint, minFrontBucketAngle, maxFrontBucketAngle, m_frontBucketPosition);

		// On the first run compute the reference geometry used by the auto leveling

		if (m_firstRun)
		{
			if (autoLevelingSupported)
			{
				Vector3 boomRoot = boomJoint.thisAnchor.position;
				Vector3 armRoot = armJoint.otherAnchor.position;
				Vector3 bucketPivot = rearBucketJoint.otherAnchor.position;

				// The reference angles are offsets between joint-local angles and the planar
				// geometry that GetTrueBoomAngle and GetTrueArmAngle use.
				m_boomReferenceAngle = Get2DAngle(boomJoint.otherAnchor.forward, armRoot - boomRoot, boomJoint.otherAnchor, true);
				m_armReferenceAngle = Get2DAngle(boomRoot - armRoot, bucketPivot - armRoot, boomJoint.otherAnchor, true);

				m_boomLen = Vector3.Distance(boomRoot, armRoot);
				m_armLen = Vector3.Distance(armRoot, bucketPivot);
			}
			
			// Cleared before engaging auto leveling, because the autoLeveling setter ignores
			// requests while the first run is still pending.
			m_firstRun = false;

			// Enable auto leveling at startup if requested

			if (enableAutoLeveling)
				autoLeveling = true;
		}
	}
	
	
	void LateUpdate ()
	{
		// Update the transforms outside of the FixedUpdate to provide smooth motion

		UpdateAttachmentTransform(swingTransform, swingJoint);

		UpdateAttachmentTransform(boomTransform, boomJoint);
		UpdateAttachmentTransform(armTransform, armJoint);
		UpdateAttachmentTransform(rearBucketTransform, rearBucketJoint);
		UpdateAttachmentTransform(frontBucketTransform, frontBucketJoint);
	}
	
	
	/// <summary>
	/// Negative input contracts and positive input extends, each at its own rate. At rate 0.2 and
	/// full input the actuator crosses its whole range in 5 seconds.
	/// </summary>
	void ApplyInput (ref float position, float input, float contractRate, float extendRate)
	{
		// Select the proper rate based on the direction of the input

		float rate = input < 0.0f ? contractRate : extendRate;

		// Add the normalized input to the actuator. Allow the actuator to reach 0.0 and 1.0 at full throttle.

		position = Mathf.Clamp01(position + input * rate * Time.deltaTime);
	}
	

	void UpdateAttachmentJoint (VPVehicleJoint joint, float minAngle, float maxAngle, float position)
	{
		if (joint != null)
		{
			Quaternion rot = Quaternion.AngleAxis(-Mathf.Lerp(minAngle, maxAngle, position), Vector3.right);
			Quaternion jointRot = rot * joint.referenceRotation * joint.originalRotation;
			joint.targetRotation = jointRot;
			if (m_firstRun)
				joint.ResetTargetRotation(jointRot);
		}
	}
	

	void UpdateAttachmentTransform (Transform trans, VPVehicleJoint joint)
	{
		if (joint != null && trans != null)
		{
			trans.localRotation = joint.transform.localRotation;
		}
	}
	
	
	/// <summary>
	/// The bucket's min and max angles each slide between their low and high values as the arm
	/// moves from position 0 to 1.
	/// </summary>
	float GetRearBucketAngle (float bucketPosition, float armPosition)
	{
		// Offset the minimum and maximum bucket angles by the effect of the arm to automatically keep the attachment level

		float minAngle = Mathf.Lerp(lowMinRearBucketAngle, highMinRearBucketAngle, armPosition);
		float maxAngle = Mathf.Lerp(lowMaxRearBucketAngle, highMaxRearBucketAngle, armPosition);
		
		return Mathf.Lerp(minAngle, maxAngle, bucketPosition);
	}


	/// <summary>
	/// Converts the boom actuator position into the planar angle measured from the reference
	/// direction.
	/// </summary>
	float GetTrueBoomAngle ()
	{
		return m_boomReferenceAngle - Mathf.Lerp(minBoomAngle, maxBoomAngle, m_boomPosition);
	}


	float GetTrueArmAngle ()
	{
		return m_armReferenceAngle - Mathf.Lerp(minArmAngle, maxArmAngle, m_armPosition);
	}


	/// <summary>
	/// Forward kinematics in the boom plane: boom end plus arm end. The arm direction is the boom
	/// angle plus the arm angle minus 180 degrees.
	/// </summary>
	Vector2 GetBucketPosition ()
	{
		float boomAngle = GetTrueBoomAngle() * Mathf.Deg2Rad;
		float armAngle = GetTrueArmAngle() * Mathf.Deg2Rad;
		float armRotor = boomAngle + armAngle - Mathf.PI;
		float posY = m_boomLen * Mathf.Sin(boomAngle) + m_armLen * Mathf.Sin(armRotor);

		return new Vector2(
			m_boomLen * Mathf.Cos(boomAngle) + m_armLen * Mathf.Cos(armRotor),
			posY
		);
	}


	public enum AutoLevelingMode
	{
		LevelCylinder,
		InverseKinematics
	}


	void LevelCylinderAutoLeveling ()
	{
		// If the input is outside the range, clamp it but maintain the direction to the provided input vector
		Vector2 input = Vector2.ClampMagnitude(new Vector2(m_effectiveBoomInput, m_effectiveArmInput), 1.0f);

		// Backup current boom and arm positions

		float oldBoomPosition = m_boomPosition;
		float oldArmPosition = m_armPosition;

		// Drive the boom by the pass through input

		ApplyInput(ref m_boomPosition, input.x, boomContractRate, boomExtendRate);

		// Set the target vector relative to the current bucket position, because it can be trimmed or over extended while in manual control mode

		m_autoLevelingPosition = GetBucketPosition();

		// Apply user input to the target vector, based on the cylinder response rate

		ApplyAutoLevelInput(ref m_autoLevelingPosition.x, input.y, autoLeveledMotionRate);

		// Convert the new target vector to boom and arm angles, see http://www.learnaboutrobots.com/inverseKinematics.htm

		float boomAngle, armAngle;
		if (ComputeIKAngles(m_autoLevelingPosition, out boomAngle, out armAngle))
		{
			// Convert to transform local angles

			float trueBoomAngle = m_boomReferenceAngle - boomAngle;
			float trueArmAngle = m_armReferenceAngle - armAngle;

			// Only the arm angle is range checked here; the boom value is clamped by InverseLerp.
			if (WithinRange(trueArmAngle, minArmAngle, maxArmAngle))
			{
				// Set cylinder target, decide direction and velocity depending on where we came from

				m_boomPosition = Mathf.InverseLerp(minBoomAngle, maxBoomAngle, m_boomReferenceAngle - boomAngle);
				m_armPosition = Mathf.InverseLerp(minArmAngle, maxArmAngle, m_armReferenceAngle - armAngle);
			}
		}

		// Apply IK leveling effect to the bucket based on the displacement
		
		ApplyAutoLevelingBucketInput(ref m_rearBucketPosition, oldBoomPosition, m_boomPosition, oldArmPosition, m_armPosition);
	}


	void InverseKinematicsAutoLeveling ()
	{
		// Backup bucket position

		Vector2 oldBucketPosition = m_autoLevelingPosition;

		// If the input is outside the range, clamp it but maintain the direction to the provided input vector.
		// Boom direction is reversed to get intuitive control.

		Vector2 input = Vector2.ClampMagnitude(new Vector2(-m_effectiveBoomInput, m_effectiveArmInput), 1.0f);

		// Extend or contract the bucket target based on the user input and the auto-level motion rate

		ApplyAutoLevelInput(ref m_autoLevelingPosition.x, input.x, autoLeveledMotionRate);
		ApplyAutoLevelInput(ref m_autoLevelingPosition.y, input.y, autoLeveledMotionRate);

		// Get IK angles to move towards the bucket target position

		float boomAngle, armAngle;
		if (ComputeIKAngles(m_autoLevelingPosition, out boomAngle, out armAngle))
		{
			// Convert to transform local angles

			float trueBoomAngle = m_boomReferenceAngle - boomAngle;
			float trueArmAngle = m_armReferenceAngle - armAngle;

			if (WithinRange(trueBoomAngle, minBoomAngle, maxBoomAngle) && WithinRange(trueArmAngle, minArmAngle, maxArmAngle))
			{
				// Backup the cylinder actuator position to compute the auto-levelling movement

				float oldBoomPosition = m_boomPosition;
				float oldArmPosition = m_armPosition;

				m_boomPosition = Mathf.InverseLerp(minBoomAngle, maxBoomAngle, trueBoomAngle);
				m_armPosition = Mathf.InverseLerp(minArmAngle, maxArmAngle, trueArmAngle);
		
				ApplyAutoLevelingBucketInput(ref m_rearBucketPosition, oldBoomPosition, m_boomPosition, oldArmPosition, m_armPosition);
			}
			else
			{
				// Cancel the movement if the new target angle is out of range

				m_autoLevelingPosition = oldBucketPosition;
			}
		}
		else
		{
			// Cancel the movement if there's no valid target angle

			m_autoLevelingPosition = oldBucketPosition;
		}
	}


	void ApplyAutoLevelInput (ref float position, float input, float rate)
	{
		position += input * rate * Time.deltaTime;
	}


	/// <summary>
	/// Either bound may be the larger one, so reversed limit ranges still work.
	/// </summary>
	bool WithinRange (float value, float min, float max)
	{
		if (min < max)
			return value >= min && value <= max;
		else
			return value >= max && value <= min;
	}


	/// <summary>
	/// Signed angle from v2 to v1, measured in the reference transform's local YZ plane; the X
	/// component is ignored.
	/// </summary>
	float Get2DAngle (Vector3 v2, Vector3 v1, Transform reference, bool use360Range = true)
	{
		v1 = reference.InverseTransformVector(v1);
		v2 = reference.InverseTransformVector(v2);

		float dot = v1.y * v2.y + v1.z * v2.z;
		float cross = v1.y * v2.z - v1.z * v2.y;
		float angle = Mathf.Atan2(cross, dot) * Mathf.Rad2Deg;

		if (use360Range)
			angle = MathUtility.ClampAngle360(angle);

		return angle;
	}


	/// <summary>
	/// Law of cosines on the boom-arm triangle. Returns false when the target is out of reach,
	/// which shows up as NaN from Acos.
	/// </summary>
	bool ComputeIKAngles (Vector2 bucketPosition, out float boomAngle, out float armAngle)
	{
		// Compute IK angles
		// http://www.learnaboutrobots.com/inverseKinematics.htm

		float pRadius = bucketPosition.magnitude;
		float pAngle = Mathf.Atan2(bucketPosition.y, bucketPosition.x) * Mathf.Rad2Deg;

		// Dividing by zero when the target sits exactly at the boom root gives NaN and fails the
		// check below.
		float b1 = Mathf.Acos((pRadius * pRadius + m_boomLen * m_boomLen - m_armLen * m_armLen) / (2 * pRadius * m_boomLen)) * Mathf.Rad2Deg;
		float a1 = pAngle + b1;

		float a2 = Mathf.Acos((m_armLen * m_armLen + m_boomLen * m_boomLen - pRadius * pRadius) / (2 * m_armLen * m_boomLen)) * Mathf.Rad2Deg;

		if (float.IsNaN(a1) || float.IsNaN(a2))
		{
			boomAngle = armAngle = 0.0f;
			return false;
		}

		boomAngle = a1;
		armAngle = a2;
		return true;
	}


	/// <summary>
	/// Converts the change in boom and arm angles into a change in bucket position, so the bucket's
	/// world angle stays roughly constant.
	/// </summary>
	void ApplyAutoLevelingBucketInput (
		ref float bucketPosition, float prevBoomPosition, float currBoomPosition, float prevArmPosition, float currArmPosition)
	{
		// Compute the auto-leveling input for the rear bucket based on the new arm and boom angles.

		float deltaBoomAngle = Mathf.Lerp(minBoomAngle, maxBoomAngle, currBoomPosition) - Mathf.Lerp(minBoomAngle, maxBoomAngle, prevBoomPosition);
		float deltaArmAngle = Mathf.Lerp(minArmAngle, maxArmAngle, currArmPosition) - Mathf.Lerp(minArmAngle, maxArmAngle, prevArmPosition);
		float deltaAngle = deltaBoomAngle + deltaArmAngle;

		float prevRearBucketAngle = GetRearBucketAngle(bucketPosition, prevArmPosition);
		float currRearBucketAngle = GetRearBucketAngle(bucketPosition, currArmPosition);
		float deltaRearBucketAngle = currRearBucketAngle - prevRearBucketAngle;
	
		// Apply angle leveling effect to the bucket, compensating for boom and arm movement

		float minAngle = Mathf.Lerp(lowMinRearBucketAngle, highMinRearBucketAngle, currArmPosition);
		float maxAngle = Mathf.Lerp(lowMaxRearBucketAngle, highMaxRearBucketAngle, currArmPosition);
		// Dividing by the bucket angle span turns degrees into a position fraction: 15 degrees
		// over a 150-degree span adds 0.1. The result is not clamped here, and the next ApplyInput
		// call clamps it.
		bucketPosition += (deltaAngle + deltaRearBucketAngle) / MathUtility.FastAbs(maxAngle - minAngle);
	}
}

}
