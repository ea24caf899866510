/*
 * Freezes a vehicle's rigidbody while pause is set. Update flips pause on each press of key, and
 * FixedUpdate acts only when pause and m_pausedState differ: on entry it saves the velocities and
 * makes the body kinematic, and on exit it restores both.
 */
using UnityEngine;

namespace VehiclePhysics
{
	public class PauseVehicle : VehicleBehaviour
	{
		public bool pause = false;
		public KeyCode key = KeyCode.P;

		private Vector3 m_velocity = Vector3.zero;
		private Vector3 m_angularVelocity = Vector3.zero;

		private bool m_pausedState = false;

		private void FixedUpdate()
		{
			// Nothing is saved or changed until the vehicle reports initialized; a pause requested
			// earlier takes effect on the first initialized step.
			if (!vehicle.initialized) return;

			if (pause && !m_pausedState)
			{
				// Save the velocity

				m_velocity = vehicle.cachedRigidbody.velocity;
				m_angularVelocity = vehicle.cachedRigidbody.angularVelocity;

				// Pause the vehicle (also in telemetry saving mode)

				m_pausedState = true;
				vehicle.cachedRigidbody.isKinematic = true;
				vehicle.paused = true;
			}

			if (!pause && m_pausedState)
			{
				// Resume the vehicle, (also in telemetry saving mode)

				vehicle.cachedRigidbody.isKinematic = false;
                vehicle.paused = false;

				vehicle.cachedRigidbody.velocity = m_velocity;
				vehicle.cachedRigidbody.angularVelocity = m_angularVelocity;

				m_pausedState = false;
			}
		}

		private void Update()
		{
            if (Input.GetKeyDown(key)) pause = !pause;
		}
	}

}
