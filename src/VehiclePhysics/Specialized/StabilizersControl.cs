/*
 * Moves two vertical stabilizer joints between stowed and deployed heights. Each fixed step adds
 * leftInput and rightInput into positions kept in 0..1 and maps them linearly onto each joint's
 * vertical target. On the first step after enabling, it also snaps the joint transforms straight
 * to that target. LateUpdate then copies the joint positions onto separate visual transforms, in
 * world or local space depending on visualsInWorldCoordinates. The inputs are written from
 * outside, for example by StabilizersControlInput.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehiclePhysics.Specialized
{
public class StabilizersControl : VehicleBehaviour
{
	[Serializable]
	public class Stabilizer
	{
		public VPVehicleJoint		joint;
		public Transform			transform;
	}

	public Stabilizer				leftStabilizer;
	public Stabilizer				rightStabilizer;
	public bool						visualsInWorldCoordinates;

	[Space(5)]
	[FormerlySerializedAs("verticalStowedPosition")]
	public float					stowedPosition;

	[FormerlySerializedAs("verticalDeployedPosition")]
	public float					deployedPosition = 0.5f;

	[Range(0,1)]
	public float					startPosition = 0;

	[Space(5)]
	[Range(0,2)]
	public float					rate = 0.1f;

	[Space(5)]
	[Range(-1,1)]
	public float					leftInput;
	
	public float					rightInput;


	float							m_leftPosition;
	float							m_rightPosition;
	bool							m_firstRun;


	public float leftPosition
	{
		get { return m_leftPosition; }
	}
	

	public float rightPosition
	{
		get { return m_rightPosition; }
	}


	// VehicleBehaviour functions

	public override void OnEnableVehicle ()
	{
		m_leftPosition = startPosition;
		m_rightPosition = startPosition;

		m_firstRun = true;
	}

	public override void FixedUpdateVehicle ()
	{
		// Input 1, rate 0.1 and a 0.02 s step add 0.002, so a full stroke takes 10 s; Clamp01
		// stops at both ends.
		m_leftPosition = Mathf.Clamp01(m_leftPosition + leftInput * rate * Time.deltaTime);
		m_rightPosition = Mathf.Clamp01(m_rightPosition + rightInput * rate * Time.deltaTime);

		UpdateJoint (leftStabilizer.joint, stowedPosition, deployedPosition, m_leftPosition);
		UpdateJoint (rightStabilizer.joint, stowedPosition, deployedPosition, m_rightPosition);

		// Cleared after both joints are updated, so the snap happens once per enable.
		m_firstRun = false;
	}

	void LateUpdate ()
	{
		UpdateTransform (leftStabilizer.transform, leftStabilizer.joint);
		UpdateTransform (rightStabilizer.transform, rightStabilizer.joint);
	}

	// Internals

	void UpdateJoint (VPVehicleJoint joint, float minPosition, float maxPosition, float position)
	{
		if (joint != null) {
			// Position 0.5 with stowed 0 and deployed 0.5 gives a target of 0.25.
			float targetPosition = Mathf.Lerp (minPosition, maxPosition, position);
			var target = joint.targetPosition;
			target.y = targetPosition;	// only vertical movement allowed
			joint.targetPosition = target;

			if (m_firstRun) {
				joint.transform.localPosition = joint.referencePosition + new Vector3 (0, targetPosition, 0);
			}
		}
	}

	void UpdateTransform (Transform trans, VPVehicleJoint joint)
	{
		if (joint != null && trans != null) {
			if (visualsInWorldCoordinates) {
				trans.position = joint.transform.position;
			} else {
				trans.localPosition = joint.transform.localPosition;
			}
		}
	}
}
}
