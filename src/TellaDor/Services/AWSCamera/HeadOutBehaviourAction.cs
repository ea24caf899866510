/*
 * Turns the owner object of a PlayMaker state toward fixed yaw and pitch limits while the
 * cinematic camera buttons are held, easing it there with a spherical blend every frame. OnEnter
 * caches the target transform and its starting angles and subscribes to the camera service's pivot
 * changes, and OnExit removes that subscription. While the state is active, a HEAD_OUT pivot
 * change replaces the stored rotation with that pivot's rotation offset.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
	[ActionCategory("JALTALOR Camera Behaviours")]
	public class HeadOutBehaviourAction : BaseCameraBehaviourAction
	{
		[RequiredField]
		public FsmOwnerDefault gameObject;
		public FsmFloat RotationSmoothness;
		public FsmFloat RotationLimitLeft;
		public FsmFloat RotationLimitRight;
		public FsmFloat RotationLimitUp;
		public FsmFloat RotationLimitDown;

		public FsmBool EnableBehaviour;

		bool leftPressed;
		bool rightPressed;
		bool upPressed;
		bool downPressed;

		Vector3 initialRotation;
		Transform cameraTransform;

		IInputService _inputService;
		IAWSCameraService _cameraService;

		/// <summary>
		/// Zenject supplies both services; OnEnter and OnUpdate dereference them, so injection has
		/// to happen before the state is entered.
		/// </summary>
		[Inject]
		void Resolve(IInputService inputService, IAWSCameraService cameraService)
		{
			_inputService = inputService;
			_cameraService = cameraService;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			GameObject cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
			cameraTransform = cachedObject.transform;
			initialRotation = cameraTransform.localEulerAngles;

			// OnExit removes this handler, so each entry leaves at most one subscription behind.
			_cameraService.OnCameraPivotChanged += UpdateCameraPivot;
		}

		public override void OnExit()
		{
			_cameraService.OnCameraPivotChanged -= UpdateCameraPivot;
		}

		private void UpdateCameraPivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
		{
			if (type == PIVOT_TYPE.HEAD_OUT)
			{
				initialRotation = pivot.GetPivotTypeInfo(PIVOT_TYPE.HEAD_OUT).RotationOffset;
			}
		}

		public override void OnUpdate()
		{
			// While the behaviour is disabled, button presses are ignored and the camera stays
			// where it is.
			if (!EnableBehaviour.Value) return;

			leftPressed = _inputService.GetButton((int)ACTION.CINEMATIC_CAMERA_LEFT);
			rightPressed = _inputService.GetButton((int)ACTION.CINEMATIC_CAMERA_RIGHT);
			upPressed = _inputService.GetButton((int)ACTION.CINEMATIC_CAMERA_UP);
			downPressed = _inputService.GetButton((int)ACTION.CINEMATIC_CAMERA_DOWN);

			if (leftPressed)
			{
				// The yaw target is minus the left limit, with the current pitch kept and roll
				// zeroed. With smoothness 5 at 0.02 s per frame, t is 0.1, so each frame closes a
				// tenth of the remaining angle. The four checks run in order, so two held buttons
				// both blend in the same frame, and with no button held nothing moves the camera.
				Vector3 newRotation = new Vector3(cameraTransform.localEulerAngles.x, -RotationLimitLeft.Value, 0);
				cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation, Quaternion.Euler(newRotation), RotationSmoothness.Value * Time.deltaTime);
			}

			if (rightPressed)
			{
				Vector3 newRotation = new Vector3(cameraTransform.localEulerAngles.x, RotationLimitRight.Value, 0);
				cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation, Quaternion.Euler(newRotation), RotationSmoothness.Value * Time.deltaTime);
			}

			if (upPressed)
			{
				// Up aims at minus the up limit in pitch and down at plus the down limit, both
				// keeping the current yaw.
				Vector3 newRotation = new Vector3(-RotationLimitUp.Value, cameraTransform.localEulerAngles.y, 0);
				cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation, Quaternion.Euler(newRotation), RotationSmoothness.Value * Time.deltaTime);
			}

			if (downPressed)
			{
				Vector3 newRotation = new Vector3(RotationLimitDown.Value, cameraTransform.localEulerAngles.y, 0);
				cameraTransform.localRotation = Quaternion.Slerp(cameraTransform.localRotation, Quaternion.Euler(newRotation), RotationSmoothness.Value * Time.deltaTime);
			}
		}
	}
}
