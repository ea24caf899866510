/*
 * Drives a backhoe loader cab camera from a PlayMaker state by parenting the owner under the
 * vehicle's rotating seat and turning that seat toward a yaw chosen from the seat position and the
 * turn-seat buttons. Resolve runs through Zenject injection and caches the seat transform, the
 * loader component and the input service, and it builds a target point on the bucket. OnEnter
 * reparents the camera and creates a follower object. Each OnLateUpdate moves the follower once
 * after entry and then runs the seat rotation.
 */
using HutongGames.PlayMaker;


using UnityEngine;

using Zenject;

namespace TellaDor.Services.AWSCamera
{
    [ActionCategory("JALTALOR Camera Behaviours")]
    public class BackhoeLoaderDriverBehaviourAction : BaseCameraBehaviourAction
    {
        /// <summary>
        /// Maximum turn rate passed to RotateTowards, in degrees per second: with the default of 2,
        /// turning the seat from 0 to 180 degrees takes 90 seconds.
        /// </summary>
        public float timeSmooth = 2f;
        public FsmGameObject Parent;
        public FsmBool ResetLocalPosition;
        public FsmBool ResetLocalRotation;
        public FsmFloat RotationLimitLeft;
        public FsmFloat RotationLimitRight;

        private IInputService inputService;

        //Behaviour Rotating Seat
        private bool _first;
        /// <summary>
        /// Data cast from cameraBehaviourData in OnEnter; the cast throws if a different data type
        /// is bound.
        /// </summary>
        private BackhoeLoaderDriverBehaviourData _sfData;
        private GameObject _cachedObject;
        private Transform _rotatingSeatTransform;
        /// <summary>
        /// Yaw the seat rotates toward. It starts as the seat's rotation at OnEnter and is
        /// recomputed every frame while the loader component exists.
        /// </summary>
        private Quaternion _targetRotation;
        private VehicleDynamics.IBackhoeLoader backhoe;

        //Behaviour Excavator Bucket Camera
        private GameObject _targetfollower;
        /// <summary>
        /// Point below and ahead of the bucket axis, created in Resolve, which the follower aims at
        /// in the back-seat camera routine.
        /// </summary>
        private Transform _target;

        private Transform _currentCameraTransform;

        [Inject]
        void Resolve([InjectOptional] VehicleDynamics.IVehicleService vehicleService, IContextService context, IInputService input)
        {
            // Without a vehicle service or a main vehicle nothing is cached, and OnEnter then has
            // no seat to parent the camera under, so this action needs a main vehicle with a
            // descriptor.
            if (vehicleService == null || vehicleService.MainVehicle == null) return;

            BackhoeLoaderDescriptor descriptor = vehicleService.MainVehicle.Model3D.GetComponent<BackhoeLoaderDescriptor>();            
            if (descriptor != null)
            {
                inputService = input;
                _rotatingSeatTransform = descriptor.RotatingSeat;

                // May be missing; the seat logic checks it with ObjectUtil and keeps the last
                // target rotation when it is absent.
                backhoe = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IBackhoeLoader>();

                //Behaviour Excavator Bucket Camera
                GameObject target = new GameObject("CameraTarget");
                target.transform.SetParent(descriptor.ExcavatorBucketAxis);
                TransformUtils.ResetLocalTransform(target.transform);
                // Offset in the bucket axis's local space: 0.75 below and 0.5 forward of the axis.
                target.transform.localPosition = new Vector3(0, -0.75f, 0.5f);
                _target = target.transform;                
            }
        }

        public override void OnPreprocess()
        {
            base.OnPreprocess();
            // PlayMaker calls OnLateUpdate only when HandleLateUpdate is set, so without this line
            // the seat never turns.
            Fsm.HandleLateUpdate = true;
        }

        public override void OnEnter()
        {
            _first = true;
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go != null)
            {
                // A null Parent detaches the owner to the scene root.
                go.transform.parent = Parent.Value == null ? null : Parent.Value.transform;

                if (ResetLocalPosition.Value) go.transform.localPosition = Vector3.zero;

                if (ResetLocalRotation.Value) go.transform.localRotation = Quaternion.identity;
            }

            //Behaviour rotating seat
            object obj = cameraBehaviourData.Value;
            _sfData = (BackhoeLoaderDriverBehaviourData)obj;
            _cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
            // This overrides the Parent assignment above, so the camera always ends up as a child
            // of the rotating seat and turns with it.
            _cachedObject.transform.parent = _rotatingSeatTransform;
            _currentCameraTransform = _cachedObject.transform;
            // Starting from the seat's current rotation means the seat does not move until a new
            // target is computed.
            _targetRotation = _rotatingSeatTransform.localRotation;

            //Behaviour Excavator Bucket Camera
            if (_targetfollower == null)
            {
                // Created once per action instance and reused on later entries; it starts with the
                // camera's pose.
                _targetfollower = new GameObject("TargetFollower");
                _targetfollower.transform.SetParent(_currentCameraTransform);
                TransformUtils.ResetLocalTransform(_targetfollower.transform);
            }
        }

        public override void OnLateUpdate()
        {
            // On the first late update after OnEnter, the follower moves up to the camera's
            // parent, the seat, so it stops inheriting the camera's own rotation.
            if (_first)
            {                
                //Behaviour Follow Excavator Camera
                _targetfollower.transform.SetParent(_currentCameraTransform.parent);
                _first = false;
            }
            DoRotatingSeatBehaviour();                        
        }

        //Behaviour rotating seat
        void DoRotatingSeatBehaviour()
        {
            if (ObjectUtil.IsNotNull(backhoe))
            {
                _targetRotation = CalculateTargetRotation();
            }

            if (_rotatingSeatTransform.localRotation != _targetRotation)
            {                
                // The seat turns at most deltaTime * timeSmooth degrees this frame, which is about
                // 0.033 degrees at 60 fps with timeSmooth 2.
                _rotatingSeatTransform.localRotation = Quaternion.RotateTowards(_rotatingSeatTransform.localRotation, _targetRotation, Time.deltaTime * timeSmooth);
            }

            // In the front seat position, the camera's own local rotation also eases back to
            // straight ahead relative to the seat.
            if (ObjectUtil.IsNotNull(backhoe) && backhoe.SeatPosition == VehicleDynamics.BackhoeLoader.SeatPositionType.front)
            {
                _currentCameraTransform.localRotation = Quaternion.RotateTowards(_currentCameraTransform.localRotation, Quaternion.identity, Time.deltaTime * timeSmooth);
            }
        }

        //Behaviour rotating seat
        Quaternion CalculateTargetRotation()
        {
            // In the front seat, the left button gives a yaw of -RotationLimitLeft and the right
            // button gives +RotationLimitRight, with left winning when both are held. With no
            // button held the yaw is zero. Any other seat position faces backwards at 180. For
            // example, limits of 45 with right held give a yaw of 45.
            if (backhoe.SeatPosition == VehicleDynamics.BackhoeLoader.SeatPositionType.front)
            {
                if(inputService.GetButton(InputActions.VEH_TURN_SEAT_LEFT))
                {
                    return Quaternion.Euler(0, -RotationLimitLeft.Value, 0);
                }
                else if (inputService.GetButton(InputActions.VEH_TURN_SEAT_RIGHT))
                {
                    return Quaternion.Euler(0, RotationLimitRight.Value, 0);
                }                
                return Quaternion.identity;
            }
            return Quaternion.Euler(0, 180, 0);
        }

        /// <summary>
        /// Acts only in the back seat: it aims the follower at the bucket target, then eases the
        /// camera toward the follower's pitch while keeping the camera's own yaw and roll.
        /// </summary>
        void DoExcavatorFollowingCameraBehaviour()
        {
            if (backhoe.SeatPosition == VehicleDynamics.BackhoeLoader.SeatPositionType.back)
            {
                _targetfollower.transform.LookAt(_target);
                Quaternion targetRot = Quaternion.Euler(
                        _targetfollower.transform.localRotation.eulerAngles.x,
                        _currentCameraTransform.localRotation.eulerAngles.y,
                        _currentCameraTransform.localRotation.eulerAngles.z);
                _currentCameraTransform.localRotation = Quaternion.RotateTowards(_currentCameraTransform.localRotation, targetRot, Time.deltaTime * timeSmooth);
            }
        }
    }
}
