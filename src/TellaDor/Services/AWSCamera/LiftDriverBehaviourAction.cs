/*
 * Holds a lift driver camera rig under a chosen parent and keeps its first child camera at a fixed
 * drop below the fork's visual. Injection picks the fork as the target and decides which child
 * camera counts as current. OnEnter binds the rig and gathers its cameras, and the visibility
 * check uses the current camera.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
	[ActionCategory("JALTALOR Camera Behaviours")]
	public class LiftDriverBehaviourAction : BaseCameraBehaviourAction
	{
		public FsmGameObject parent;
		public FsmBool resetLocalPosition;
		public FsmBool resetLocalRotation;

		private Transform myTransform;
		private Transform target;

		private Vector3 auxInitialTargetPosition;

		private Quaternion outRotation;
		private GameObject targetCalc;
		private float downDistance = 0.25f;

		private Camera currentCamera;
		private int indexCamera = 0;
		private Camera[] cameras;

		[Inject]
		void Resolve(IVehicleService vehicleService, IContextService context, IInputService inputService)
		{
			target = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFork>().GetVisual();

			// Only this vehicle type makes the second child camera the current one; any other type
			// keeps index 0.
			if (context.OriginalExerciseParameteres["VEHICLE_TYPE"].Equals("STILL_FMX_20"))
			{
				indexCamera = 1;
			}
		}

		public override void OnEnter()
		{
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			// bind before immediately resetting just in case
			if (go != null)
			{
				// Parenting happens before the resets, so zero position and identity rotation are
				// measured in the new parent's space.
				go.transform.parent = parent.Value == null ? null : parent.Value.transform;
				if (resetLocalPosition.Value) go.transform.localPosition = Vector3.zero;
				if (resetLocalRotation.Value) go.transform.localRotation = Quaternion.identity;
			}

			cameras = go.GetComponentsInChildren<Camera>();
			currentCamera = cameras[indexCamera];
			myTransform = currentCamera.transform;
			auxInitialTargetPosition = cameras[0].transform.position;

			if (targetCalc == null)
			{
				targetCalc = new GameObject();
				targetCalc.transform.SetParent(myTransform.parent);
			}

			// Sets the G_UserVehicle layer bit in the second camera's culling mask, so that camera
			// renders that layer.
			cameras[1] .cullingMask |= 1 << LayerMask.NameToLayer("G_UserVehicle");
		
			base.OnEnter();
		}

		public override void OnLateUpdate()
		{
			// Only the height changes: x and z stay put, and y becomes the fork's height minus
			// 0.25. For example, a fork at 1.5 puts the camera at 1.25.
			cameras[0].gameObject.transform.position = new Vector3(cameras[0].gameObject.transform.position.x, target.position.y - downDistance, cameras[0].gameObject.transform.position.z);
		}

		public bool IsVisibleToCamera(Transform transform)
		{
			var r = currentCamera.WorldToViewportPoint(transform.position);
			// Viewport x and y from 0 to 1 cover the screen, and a z of zero or more means the
			// point is not behind the camera.
			return r.x >= 0f && r.y >= 0f && r.x <= 1f && r.y <= 1f && r.z >= 0f;
		}
	}
}
