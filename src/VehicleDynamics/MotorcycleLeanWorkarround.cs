/*
 * Steers and balances a two-wheel physics controller from a handlebar input and inclinometer and
 * seat-sensor leans. It stays disabled until SetVehiclePhysics takes the controller and turns off
 * its own balancing aids. Each physics step after the controller initializes, it writes front
 * steer to controller data, applies a righting torque, steers the rear wheel against the lean,
 * freezes roll past a lean threshold and eases LeanInput toward the filtered sensor lean.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class MotorcycleLeanWorkarround : MonoBehaviour, IVehicleReliant, IMotorcycleLean
	{
		[Serializable]
		public class WheelTurn
		{
			public int index;

			public float maxAngle;

			public float bias;

			public float cachedValue;

			public float GetSteerAngle(float speedNorm)
			{
				// Caps the norm at 1, so the lerp input is never negative.
				speedNorm = Mathf.Min(1f, speedNorm);
				float inverseSpeedNorm = 1f - speedNorm;
				float steerAngle = NorvoVia.BiasedRatio.BiasedLerpRaw(inverseSpeedNorm, bias) * maxAngle;
				cachedValue = steerAngle;
				return steerAngle;
			}
		}

		[SerializeField]
		private float maxSpeed = 33.3333359f;

		public int inputActionId;

		public bool doConstraints = true;

		public float threshold = 0.1f;

		public bool doKeepVertical = true;

		public float keepVerticalFactor = 1f;

		public ForceMode mode = ForceMode.Acceleration;

		[FormerlySerializedAs("m_HandleBarCurve")]
		public AnimationCurve handlebarCurve;

		[FormerlySerializedAs("m_InclinationCurve")]
		public AnimationCurve inclinationCurve;

		public float maxSteerBackAngle = 7f;

		public float maxSteerFrontAngleForInclinationHelp = 10f;

		public float bodyInclinationMultiplier = 0.5f;

		public float headInclinationMultiplier = 0.5f;

		public float headPitchDeadzone = 10f;

		public float inclinationDeadzone = 0.1f;

		public float seatSensorLeanFactor = 1f;

		public WheelTurn frontWheel;

		public WheelTurn rearWheel;

		public float angularDrag = 5f;

		private VPTwoWheelController motorcycle;

		private Rigidbody rb;

		public float counterSteerMaxTurn;

		public float desiredInclination;

		public float desiredCounterSteerInclination;

		public float inclinometerLeanFactor;

		public bool counterSteering;

		public float LeanBasedOnSeatSensors { get; set; }

		public float LeanBasedOnInclinometer { get; set; }

		public float LeanInput { get; set; }

		public float BankAngle { get; private set; }

		public float SpeedNorm { get; private set; }

		public float MaxSpeed
		{
			get
			{
				return maxSpeed;
			}
			set
			{
				maxSpeed = value;
			}
		}

		private float handlebarSteer { get; set; }

		private float steerRawValue { get; set; }

		public float SteerInput
		{
			set
			{
				steerRawValue = value;
			}
		}

		private float LeanRaw { get; set; }

		private void Awake()
		{
			desiredCounterSteerInclination = 0f;
			base.enabled = false;
		}

		public void SetVehicle(Vehicle vehicle)
		{
			SetVehiclePhysics(vehicle.VehicleBase);
		}

		public void SetVehiclePhysics(VehicleBase v)
		{
			motorcycle = (VPTwoWheelController)(object)v;
			rb = motorcycle.cachedRigidbody;
			motorcycle.forceKeepVertical = false;
			motorcycle.equilibriumFactor = 0f;
			motorcycle.autoEquilibrium = false;
			rearWheel.index = motorcycle.GetWheelIndex(1);
			// Enabling here starts FixedUpdate, which needs the controller and rigidbody set.
			base.enabled = true;
		}

		public void FixedUpdate()
		{
			if (motorcycle.initialized)
			{
				UpdateFrontWheel();
				KeepVertical();
				float speed = motorcycle.speed;
				SpeedNorm = speed / maxSpeed;
				UpdateRearWheel();
				UpdateConstraints();
				ProcessLean();
				UpdateAngularDrag();
				// Step is deltaTime times the summed factors, e.g. 0.02 s with both at 1 gives
				// 0.04.
				LeanInput = Mathf.MoveTowards(LeanInput, desiredInclination, Time.deltaTime * (inclinometerLeanFactor + seatSensorLeanFactor));
			}
		}

		private void KeepVertical()
		{
			BankAngle = QuaternionUtils.GetRoll(motorcycle.cachedTransform.localRotation);
			if (doKeepVertical)
			{
				rb.AddRelativeTorque(-keepVerticalFactor * BankAngle * Vector3.forward, mode);
			}
		}

		private void UpdateConstraints()
		{
			if (doConstraints)
			{
				// Roll is frozen only while the lean input exceeds the threshold; each assignment
				// replaces all other rigidbody constraints.
				if (Mathf.Abs(LeanInput) > threshold)
				{
					rb.constraints = RigidbodyConstraints.FreezeRotationZ;
				}
				else
				{
					rb.constraints = RigidbodyConstraints.None;
				}
			}
		}

		private void ProcessLean()
		{
			LeanRaw = LeanBasedOnInclinometer * inclinometerLeanFactor + LeanBasedOnSeatSensors * seatSensorLeanFactor;
			desiredInclination = FilteredLean(LeanRaw) * bodyInclinationMultiplier;
		}

		private void UpdateAngularDrag()
		{
			rb.angularDrag = angularDrag;
		}

		private void UpdateFrontWheel()
		{
			float speed = motorcycle.speed;
			// The steer value is scaled in place each step, so it keeps shrinking when the curve
			// is below 1, and is zeroed when the curve gives 0 or less unless counterSteering is
			// set.
			if (counterSteering || handlebarCurve.Evaluate(speed / maxSpeed) > 0f)
			{
				steerRawValue *= handlebarCurve.Evaluate(speed / maxSpeed);
			}
			else
			{
				steerRawValue = 0f;
			}
			// Lean 0.5, 10 degrees of help, curve 1 and a 30 degree max steer give 0.5*10*1/30,
			// about 0.17.
			float leanSteer = LeanInput * maxSteerFrontAngleForInclinationHelp * inclinationCurve.Evaluate(speed / maxSpeed) / motorcycle.maxSteerAngle;
			steerRawValue += leanSteer;
			SetData(0, 0, steerRawValue);
		}

		private void SetData(int channel, int id, float value)
		{
			motorcycle.data.Set(channel, id, Utils.Float2ODBII(value));
		}

		private void UpdateRearWheel()
		{
			VehicleBase.WheelState wheelState = motorcycle.wheelState[rearWheel.index];
			float speed = motorcycle.speed;
			// The rear wheel turns opposite the lean, up to maxSteerBackAngle times the curve.
			wheelState.steerAngle = (0f - LeanInput) * maxSteerBackAngle * inclinationCurve.Evaluate(speed / MaxSpeed);
		}

		private float FilteredLean(float _leanRaw)
		{
			// With deadzone 0.1, a raw 0.3 maps 0.1..0.5 onto 0..0.5 to give 0.25; negatives
			// mirror this and the deadzone gives 0.
			if (_leanRaw > inclinationDeadzone)
			{
				return MathUtils.Scale(_leanRaw, inclinationDeadzone, 0.5f, 0f, 0.5f);
			}
			if (_leanRaw < 0f - inclinationDeadzone)
			{
				return MathUtils.Scale(_leanRaw, 0f - inclinationDeadzone, -0.5f, 0f, -0.5f);
			}
			return 0f;
		}
	}
}
