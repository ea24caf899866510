/*
 * Places a motorbike rider camera at the driver head offset on the bike target, shifts it along
 * the bike's forward axis according to acceleration, and rolls it with the rider's lean input.
 * Injection waits until the vehicle is ready before fetching the lean, sensor and brake
 * components. OnEnter reads the behaviour data, target, head offset and maximum lean. OnLateUpdate
 * does nothing until the lean controller has been found.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
	[ActionCategory("JALTALOR Camera Behaviours")]
	public class MotorbikeDriverBehaviourAction : BaseCameraBehaviourAction
	{
		public FsmFloat bodyMaxLean;
		public FsmFloat accelerationSmoothness;

		private IMotorcycleLean leanController;
		private IVehicleService vehicleService;
		private GameObject cachedObject;
		private Transform myTransform;
		private GameObject cachedTarget;
		private Transform targetTransform;
		private MotorBikeDriverBehaviourData sfData;
		private Vector3 driverHeadOffset;

		private ISensorController sensors;
		private IVehicleBrakes brakes;

		[Inject]
		void Resolve(IVehicleService vehicleService)
		{
			this.vehicleService = vehicleService;

			// The components are fetched in OnVehicleReady, not here, and OnLateUpdate returns
			// early while leanController is still null.
			vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

		private void OnVehicleReady()
		{
			if (vehicleService.MainVehicle == null) return;
			leanController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IMotorcycleLean>();
			sensors = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
			brakes = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleBrakes>();
		}

		public override void OnEnter()
		{
			base.OnEnter();
			object cameraBehaviourDataValue = cameraBehaviourData.Value;

			sfData = (MotorBikeDriverBehaviourData)cameraBehaviourDataValue;
			cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
			myTransform = cachedObject.transform;
			cachedTarget = sfData.Target;
			targetTransform = cachedTarget.transform;
			// The inspector value is replaced by the maximum lean from the BodyLeanDescriptor on
			// the target.
			bodyMaxLean = (FsmFloat)cachedTarget.gameObject.GetComponent<BodyLeanDescriptor>().bodyMaxLean;
			PivotTypeIsUsed pivotTypeIsUsed = sfData.Pivot.GetPivotTypeInfo(sfData.PivotType);
			driverHeadOffset = pivotTypeIsUsed.PositionOffset;
		}

		public override void OnLateUpdate()
		{
			if (leanController == null) return;

			if (myTransform == null || targetTransform == null) return;

			// The sign is 1 only when the rear brake exceeds the front brake and the front brake
			// is under 0.05; otherwise it is -1. For example, rear 0.8 and front 0, with forward
			// acceleration 2 and smoothness 0.1, shift the offset 0.2 units forward.
			var reverse = (brakes.RearBrake > brakes.FrontBrake && brakes.FrontBrake < 0.05f) ? 1 : -1;

			float accelerationFactor = reverse * sensors.LocalAccelerationForPlatform.z;
			Vector3 accelerationCompensation = Vector3.forward * accelerationFactor * accelerationSmoothness.Value;

			Quaternion targetGlobalRotation = Quaternion.Euler(
				targetTransform.rotation.eulerAngles.x,
				targetTransform.rotation.eulerAngles.y,
				 0.0f);
			// The matrix drops the target's roll, so the head offset follows the bike's pitch and
			// yaw but not its bank.
			Matrix4x4 result = Matrix4x4.TRS(targetTransform.position, targetGlobalRotation, Vector3.one);

			myTransform.position = result.MultiplyPoint3x4(accelerationCompensation + driverHeadOffset);


			Transform parentTransform = targetTransform.parent;
			myTransform.rotation = Quaternion.Euler(
				parentTransform.rotation.eulerAngles.x,
				parentTransform.rotation.eulerAngles.y,
				 0.0f);

			Vector3 localEulerAngles = parentTransform.localRotation.eulerAngles;
			float leanAmount = leanController.LeanInput;
			// Roll comes from the lean input, so 0.5 with a maximum lean of 30 gives -15 degrees,
			// while pitch and yaw come from the parent's local angles.
			localEulerAngles.z = -leanAmount * bodyMaxLean.Value;
			myTransform.localRotation = Quaternion.Euler(localEulerAngles);
		}

		public override void OnExit()
		{
			// On leaving, the camera returns to its parent's origin.
			myTransform.localPosition = Vector3.zero;
		}
	}
}
