/*
 * Wheel loader arm and bucket with enable flags, inputs, positions and local rotations for boom,
 * bucket and steering.
 */
using VehicleDynamics.Components;
using UnityEngine;

namespace VehicleDynamics {
	public interface IWheelLoader
	{
		bool ArmEnabled { get; set; }
		bool BucketEnabled { get; set; }
		Quaternion BoomLocalRotation { get; }
		Quaternion BucketLocalRotation { get; }
		Quaternion SteeringLocalRotation { get; }
		float BoomPosition { get; }
		float BucketPosition { get; }
		void SetBoomInput(float input);
		void SetBucketInput(float input);
	}
}
