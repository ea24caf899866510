/*
 * Watches a motorcycle's inputs, speed and front-wheel grip each frame for situations that should
 * throw it over. It then rolls the body with a torque on every physics step until GetUp is called.
 * SetVehiclePhysics must run first, because it supplies the vehicle, the lean controller and the
 * FilteredSignalEdge that Update relies on. IsFallOff and both events follow that filter. On its
 * high pulse the rigidbody's depenetration and angular velocity limits are swapped for the
 * fall-off values, and on its low pulse they are restored.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	[RequireComponent(typeof(MotorcycleLeanWorkarround))]
	public class FallOffGenerator : MonoBehaviour, IVehiclePhysicsReliant, IFallOff
	{
		[SerializeField]
		private ForceMode mode = ForceMode.Acceleration;

		[SerializeField]
		private float fallOffMaxDepenetrarion = 2;

		[SerializeField]
		private float fallOffMaxAngularVelocity = 2;

		private MotorcycleLeanWorkarround leanController;

		private VehicleBase vehicle;

		[SerializeField]
		private float fallOffAcceleration;

		[SerializeField]
		private float maxSpeed = 120 / Utils.MeterPerSecond2KilometerPerHour;

		[SerializeField]
		public bool checkFallOff = true;

		[SerializeField]
		public bool checkFrontBrake = true;

		[SerializeField]
		public bool checkRearBrake = true;

		[SerializeField]
		public bool checkHandlebar = true;

		[SerializeField]
		public bool checkLean = true;

		[SerializeField]
		public bool checkCollision = true;

		[SerializeField]
		public bool checkBrakesWithLowGrip = true;

		public float startingSpeedForHandlerbarFallOff = 8.33f;

		/// <summary>
		/// Torque direction and scale, written by each enabled check; because the checks
		/// short-circuit, the one that triggered leaves its value.
		/// </summary>
		private float sign;

		/// <summary>
		/// Original rigidbody limits, saved on fall-off and written back on get-up.
		/// </summary>
		private float maxDepenetrarionCached;
		private float maxAngularVelocityCached;

		private bool doFallOff;
		private bool doGetUp;

		private float frontBrake;
		private float rearBrake;
		private float speed;
		private float lean;
		private float handlebar;
		private float grip;

		private FilteredSignalEdge flankedFallenOff;

		public bool IsFallOff => flankedFallenOff.FilteredSignal;

		public event Action OnFallOff;
		public event Action OnGetUp;
		public float handlerbarDeadZoneFallOff;

		public void FallOff()
		{
			doFallOff = true;
		}
		
		public void GetUp()
		{
			doGetUp = true;
		}

		/// <summary>
		/// The torque repeats on every physics step while the flag stays set, so the body keeps
		/// being pushed until DoGetUp clears it.
		/// </summary>
		public void FixedUpdate()
		{
			if (doFallOff)
			{
				DoFallOff();
			}
		}

		private void DoFallOff()
		{
			// The lean controller is switched off so it does not hold the bike upright against the
			// torque.
			leanController.doKeepVertical = false;
			leanController.enabled = false;
			vehicle.cachedRigidbody.AddRelativeTorque(0, 0, sign * fallOffAcceleration, mode);
		}

		/// <summary>
		/// Events run first, so they see the flag as it stood after the previous frame; DoGetUp
		/// runs last and clears it.
		/// </summary>
		public void Update()
		{
			UpdateEvents();
			GetInputs();

			if (CheckFallOffSituation())
			{
				doFallOff = true;
			}

			if (doGetUp)
			{
				DoGetUp();
			}
		}

		private void UpdateEvents()
		{
			flankedFallenOff.Update(doFallOff);
			if (flankedFallenOff.HighPulse)
			{
				maxDepenetrarionCached = vehicle.cachedRigidbody.maxDepenetrationVelocity;
				vehicle.cachedRigidbody.maxDepenetrationVelocity = fallOffMaxDepenetrarion;

				maxAngularVelocityCached = vehicle.cachedRigidbody.maxAngularVelocity;
				vehicle.cachedRigidbody.maxAngularVelocity = fallOffMaxAngularVelocity;
			}

			if (flankedFallenOff.LowPulse)
			{
				vehicle.cachedRigidbody.maxDepenetrationVelocity = maxDepenetrarionCached;
				vehicle.cachedRigidbody.maxAngularVelocity = maxAngularVelocityCached;
			}

			if (flankedFallenOff.HighPulse && OnFallOff != null)
			{
				OnFallOff();
			}

			if (flankedFallenOff.LowPulse && OnGetUp != null)
			{
				OnGetUp();
			}
		}

		private void GetInputs()
		{
			speed = vehicle.speed;
			// Input values are divided by 10000, so a stored 9500 reads as 0.95 against the
			// thresholds below.
			frontBrake = vehicle.data.Get(Channel.Input, InputData.Brake) / 10000.0f;
			rearBrake = vehicle.data.Get(Channel.Input, InputData.Handbrake) / 10000.0f;
			lean = leanController.LeanInput;
			handlebar = vehicle.data.Get(Channel.Input, InputData.Steer) / 10000.0f;
			// A wheel with no ground material counts as full grip 1, and grip is the mean of
			// wheels 0 and 1.
			float frontGripLeft = vehicle.wheelState[0].groundMaterial != null ? vehicle.wheelState[0].groundMaterial.grip : 1;
			float frontGripRight = vehicle.wheelState[1].groundMaterial != null ? vehicle.wheelState[1].groundMaterial.grip : 1;
			grip = 0.5f * (frontGripLeft + frontGripRight);
		}

		/// <summary>
		/// The check order decides whose sign is used when several situations hold at once.
		/// </summary>
		private bool CheckFallOffSituation()
		{
			if (!checkFallOff) return false;

			if (IsFallOff)
			{
				return false;
			}

			return CheckFrontBrakeSituation() ||
			       CheckRearBrakeSituation() ||
			       CheckHandlebarSituation() ||
			       CheckLeanSituation() ||
			       CheckCollisionSituation() ||
			       CheckBrakesWithLowGrip();
		}

		private bool CheckFrontBrakeSituation()
		{
			if (!checkFrontBrake) return false;

			sign = 1;
			return frontBrake > 0.9f && speed > 11.11f;
		}

		private bool CheckRearBrakeSituation()
		{
			if(!checkRearBrake) return false;

			sign = 1;
			return rearBrake > 0.85f && speed > 22.22f;
		}

		private bool CheckHandlebarSituation()
		{
			if(!checkHandlebar) return false;

			// The ratio is 1 at standstill and 0 at maxSpeed; MathUtils.Scale then takes it from
			// the 0 to 1 range into the range from handlerbarDeadZoneFallOff to 1.
			float handlerbarDeadZone = 1 - speed / maxSpeed;
			handlerbarDeadZone = MathUtils.Scale(handlerbarDeadZone, 0, 1, handlerbarDeadZoneFallOff, 1);
			// The torque follows the steering direction; zero steering gives 1.
			sign = Mathf.Sign(handlebar);
			return speed > startingSpeedForHandlerbarFallOff && Mathf.Abs(handlebar) > handlerbarDeadZone;
		}

		private bool CheckLeanSituation()
		{
			if (!checkLean) return false;

			// This torque is ten times the size used by the other checks and opposes the lean
			// direction.
			sign = lean > 0 ? -10 : 10;
			// Example: lean 0.97 at speed 15 with grip 0.25 fails the first branch but meets the
			// second.
			return Mathf.Abs(lean) > 0.95f && 
			       (speed > 22.22f && grip < 0.9f
			        || 
			        speed > 13.9f  && grip < 0.3f);
		}

		private bool CheckCollisionSituation()
		{
			if (!checkCollision) return false;

			sign = 1;

			// Comparing the squared magnitude avoids a square root; the limit equals a magnitude
			// of about 11.1.
			return vehicle.localImpactVelocity.sqrMagnitude > 123.45f;
		}

		private bool CheckBrakesWithLowGrip()
		{
			if (checkBrakesWithLowGrip == false)
			{
				return false;
			}
			sign = 1;
			// Example: speed 5, grip 0.6 and front brake 0.7 trigger a fall-off.
			return speed > 2.78f &&
			       grip < 0.71f &&
			       (frontBrake > 0.6f || rearBrake > 0.6f);
		}

		/// <summary>
		/// Clearing the flag lets the filter fall, after which UpdateEvents restores the limits and
		/// raises OnGetUp.
		/// </summary>
		private void DoGetUp()
		{
			leanController.doKeepVertical = true;
			leanController.enabled = true;
			doFallOff = false;
			doGetUp = false;
		}

		public void SetVehiclePhysics(VehicleBase v)
		{
			vehicle = v;
			leanController = GetComponent<MotorcycleLeanWorkarround>();
			flankedFallenOff = new FilteredSignalEdge(0.1f, 0.1f);
		}
	}
}
