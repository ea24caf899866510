/*
 * Motor grader contract with one input setter per actuator: articulation and its auto-centre,
 * front wheel lean, both lift cylinders, drawbar shift, circle rotation, moldboard tip and side
 * shift. It reports normalized positions and the rotations, positions and transforms needed to
 * pose each part. InputsBlocked is the only settable member.
 */
using UnityEngine;

namespace VehicleDynamics {
	public interface IMotograder {
		void SetArticulationInput(float input);
		void SetArticulationAutoCenterInput(bool autocenter);

		void SetFrontWheelsLeanInput(float input);
		void SetLeftLiftCylinderInput(float input);
		void SetRightLiftCylinderInput(float input);
		void SetDrawbarShiftInput(float input);
		void SetCircleRotationInput(float input);
		void SetMoldboardTipInput(float input);
		void SetMoldboardSideShiftInput(float input);


		/// <summary>
		/// Normalized positions cover articulation, drawbar, circle, moldboard tip, side shift and
		/// steering; the lift cylinders and wheel lean have inputs but no position here.
		/// </summary>
		float ArticulationNormalizedPosition { get; }
		float DrawbarShiftNormalizedPosition { get; }
		float CircleNormalizedPosition { get; }
		float MolboardTipNormalizedPosition { get; }
		float MoldboardSideShiftNormalizedPosition { get; }
		float SteerNormalizedPosition { get; }

		bool InputsBlocked { get; set; }
		Quaternion ArticulationBaseRotation { get; }
		Quaternion FrontRightWheelRotation { get; }
		Quaternion FrontLeftWheelRotation { get; }
		Quaternion CircleBaseRotation { get; }
		Quaternion MoldboardTipRotation { get; }
		Vector3 MoldboardSideShiftPosition { get; }

		/// <summary>
		/// Base rotations for the chassis, wheel groups and structure, kept apart from the actuator
		/// poses above.
		/// </summary>
		Quaternion FrontChassisBaseRotation { get; }
		Quaternion BodyWheelsLeftBaseRotation { get; }
		Quaternion BodyWheelsRightBaseRotation { get; }
		Quaternion StructureBaseRotation { get; }

		Transform BucketCenterCylinder { get; }
		Transform BucketCenterPiston { get; }
	}
}
