/*
 * Orbits a camera around the target named in its behaviour data. Holding the right mouse button
 * turns it, the mouse wheel changes its distance, and both changes are eased every late update.
 * OnEnter copies the speeds, limits and damping from the data. OnLateUpdate leaves the camera
 * untouched when the input service, owner or data is missing.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
	[ActionCategory("JALTALOR Camera Behaviours")]
	public class OrbitalBehaviour : BaseCameraBehaviourAction
	{
		private IInputService _inputService;

		GameObject cachedTarget;
		GameObject cachedObject;

		float x;
		float y;
		float distance = 10f;
		float dist;
		float xSpeed = 5f;
		float ySpeed = 2.5f;
		float distSpeed = 10f;
		float yMinLimit = -20f;
		float yMaxLimit = 80f;
		float distMinLimit = 5f;
		float distMaxLimit = 50f;
		float orbitDamping = 4f;
		float distDamping = 4f;

		OrbitBehaviourData orbitalData;

		[Inject]
		void ResolveDependencies(IInputService inputService)
		{
			_inputService = inputService;
		}

		public override void OnEnter()
		{
			object cameraBehaviourDataValue = cameraBehaviourData.Value;

			orbitalData = (OrbitBehaviourData)cameraBehaviourDataValue;

			cachedTarget = orbitalData.Target;
			// Both the eased distance and the requested distance start from the data.
			distance = orbitalData.Distance;
			dist = orbitalData.Distance;
			xSpeed = orbitalData.xSpeed;
			ySpeed = orbitalData.ySpeed;
			distSpeed = orbitalData.distSpeed;
			yMinLimit = orbitalData.yMinLimit;
			yMaxLimit = orbitalData.yMaxLimit;
			distMinLimit = orbitalData.distMinLimit;
			distMaxLimit = orbitalData.distMaxLimit;
			orbitDamping = orbitalData.orbitDamping;
			distDamping = orbitalData.distDamping;
		}

		public override void OnLateUpdate()
		{
			if (_inputService == null)
			{
				return;
			}

			var go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				return;
			}

			if (cameraBehaviourData == null)
			{
				return;
			}

			cachedObject = go;
			if (_inputService.GetButton((int)Rewired.Consts.Action.MOUSE_RIGHT_CLICK))
			{
				// The angles accumulate between frames; x has no limit, and y is limited just
				// below.
				x += _inputService.GetAxis((int)Rewired.Consts.Action.CAMERA_LEFT_RIGHT) * xSpeed;
				y -= _inputService.GetAxis((int)Rewired.Consts.Action.CAMERA_UP_DOWN) * ySpeed;
			}

			float mouseWheel = _inputService.GetAxis((int)Rewired.Consts.Action.MOUSE_WHEEL);
			// A wheel value of 0.1 with distSpeed 10 pulls the requested distance in by one unit
			// before it is clamped.
			distance -= mouseWheel * distSpeed;

			y = ClampAngle(y, yMinLimit, yMaxLimit);
			distance = Mathf.Clamp(distance, distMinLimit, distMaxLimit);

			// dist eases toward distance, so damping 4 at 0.016 s closes 6.4 percent of the gap
			// per frame.
			dist = Mathf.Lerp(dist, distance, distDamping * Time.deltaTime);

			cachedObject.transform.rotation = Quaternion.Slerp(cachedObject.transform.rotation, Quaternion.Euler(y, x, 0), Time.deltaTime * orbitDamping);
			// Placing the camera dist units back along its own view direction from the target
			// keeps it facing the target at any angle.
			cachedObject.transform.position = (cachedObject.transform.rotation * new Vector3(0.0f, 0.0f, -dist)) + cachedTarget.transform.position;
		}
	}
}
