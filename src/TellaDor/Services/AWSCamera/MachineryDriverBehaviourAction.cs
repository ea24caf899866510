/*
 * Tilts a machinery driver camera to follow a point hanging below an excavator's bucket axis,
 * leaving its yaw and roll alone. Injection creates that target point. OnEnter rebinds the camera,
 * reads its behaviour data and, the first time, creates helper objects beside it. Each late update
 * aims a helper at the target and copies only its pitch to the camera, snapping on the first frame
 * after entry and turning at a capped rate after that.
 */
using HutongGames.PlayMaker;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
	[ActionCategory("JALTALOR Camera Behaviours")]
	public class MachineryDriverBehaviourAction : BaseCameraBehaviourAction
	{
		public FsmGameObject parent;
		public FsmBool resetLocalPosition;
		public FsmBool resetLocalRotation;

		private IVehicleService vehicleService;
		private GameObject cachedObject;
		private Transform myTransform;
		private Transform _originalReferenceTransform;

		private MachineryDriverBehaviourData sfData;
		private Transform target;
		private Transform fork;

		private bool first = true;
		private bool flag = true;
		private Quaternion originalRotation;
		private Quaternion outRotation;

		private bool outOfFrustum;
		private bool exiting;

		private GameObject targetCalc;
		private float t = 0;
		public float timeSmooth = 2.0f;

		private Camera currentCamera;
		private int indexCamera = 1;

		private IInputService input;
		private Vector3 _targetposition;

		[Inject]
		void Resolve([InjectOptional] IVehicleService vehicleService, IContextService context, IInputService inputService)
		{
			// With no vehicle service or no main vehicle, nothing is created and target stays
			// null.
			if (vehicleService == null || vehicleService.MainVehicle == null) return;

			ExcavatorDescriptor excavatorDescriptor = vehicleService.MainVehicle.Model3D.GetComponent<ExcavatorDescriptor>();
			ExcavatorLoaderDescriptor excavatorLoaderDescriptor = vehicleService.MainVehicle.Model3D.GetComponent<ExcavatorLoaderDescriptor>();

			if (excavatorDescriptor)
			{
				// The target sits one unit below the bucket axis in that axis's local space. If
				// the model carries both descriptors, the loader block runs second, so its rear
				// bucket axis becomes the target.
				GameObject aux = new GameObject("CameraTarget");
				aux.transform.SetParent(excavatorDescriptor.bucketAxis);
				TransformUtils.ResetLocalTransform(aux.transform);
				aux.transform.localPosition = new Vector3(0, -1, 0);
				target = aux.transform;

				input = inputService;
			}

			if (excavatorLoaderDescriptor)
			{
				GameObject aux = new GameObject("CameraTarget");
				aux.transform.SetParent(excavatorLoaderDescriptor.rearBucketAxis);
				TransformUtils.ResetLocalTransform(aux.transform);
				aux.transform.localPosition = new Vector3(0, -1, 0);
				target = aux.transform;

				input = inputService;
			}
		}

		public override void OnEnter()
		{
			// Resetting this makes the next late update snap to the target instead of easing
			// toward it.
			first = true;
			var go = Fsm.GetOwnerDefaultTarget(gameObject);

			// bind before immediately resetting just in case
			if (go != null)
			{
				go.transform.parent = parent.Value == null ? null : parent.Value.transform;
				if (resetLocalPosition.Value) go.transform.localPosition = Vector3.zero;
				if (resetLocalRotation.Value) go.transform.localRotation = Quaternion.identity;
			}

			object cameraBehaviourDataValue = cameraBehaviourData.Value;

			sfData = (MachineryDriverBehaviourData)cameraBehaviourDataValue;
			cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
			myTransform = cachedObject.transform;

			// The helpers are created only on the first entry and reused afterwards. Both share
			// the camera's parent, so their local angles compare directly with the camera's local
			// rotation.
			if (targetCalc == null)
			{
				targetCalc = new GameObject("TargetFollower");
				targetCalc.transform.SetParent(myTransform.parent);
				TransformUtils.ResetLocalTransform(targetCalc.transform);

				GameObject aux = new GameObject("InitialReference");
				aux.transform.SetParent(myTransform.parent);
				TransformUtils.ResetLocalTransform(aux.transform);
				aux.transform.rotation = myTransform.rotation;
				_originalReferenceTransform = aux.transform;
			}

			if (!flag)
			{
				myTransform.rotation = originalRotation;
			}

			base.OnEnter();
		}

		public override void OnLateUpdate()
		{
			if (first)
			{
				targetCalc.transform.LookAt(target);
				// Only the x angle comes from the helper's look direction; y and z keep the
				// camera's own values.
				myTransform.localRotation = Quaternion.Euler(targetCalc.transform.localRotation.eulerAngles.x, myTransform.localRotation.eulerAngles.y, myTransform.localRotation.eulerAngles.z);
				first = false;
			}
			else
			{
				targetCalc.transform.LookAt(target);
				Quaternion quat = Quaternion.Euler(targetCalc.transform.localRotation.eulerAngles.x, myTransform.localRotation.eulerAngles.y, myTransform.localRotation.eulerAngles.z);
				// RotateTowards caps each step in degrees, so timeSmooth 2 gives 2 degrees per
				// second, about 0.033 degrees per frame at 60 frames per second.
				myTransform.localRotation = Quaternion.RotateTowards(myTransform.localRotation, quat, Time.deltaTime * timeSmooth);
			}
		}
	}
}
