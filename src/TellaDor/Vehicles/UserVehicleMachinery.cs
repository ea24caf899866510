/*
 * Builds construction machines on top of the motor vehicle setup and manages their physics state.
 * After the base physics exist, InstantiatePhysics reads which control components the physics root
 * carries and caches its child rigidbodies and joints. Those cached controls then decide where
 * cargo is attached, which gadget prefabs go on which joints, and which colliders get the
 * excavator tag. The machine kind is never stored: each Is* check re-reads the cached controls, so
 * InstantiatePhysics must run before cargo and gadgets. DisablePhysics and EnablePhysics switch
 * the cached bodies and joints together, and Dispose empties the caches.
 */
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using VPGearbox = VehiclePhysics.Gearbox;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Collections;
using Perception;
using VehiclePhysics.Specialized;
using Zenject;
using VehiclePhysics;

namespace TellaDor.Vehicles
{
    /// <summary>
    /// Machine variant of the motor vehicle. ApplyParsedSettings and DisablePhysics replace the
    /// motor versions without calling them, so the base behaviour of those two steps does not run
    /// for machines.
    /// </summary>
    public class UserVehicleMachinery : UserVehicleMotor
    {
        private WheelLoaderControl wheelLoaderControl;
        /// <summary>
        /// Every WheelLoaderControl under the physics root, inactive objects included. Its length
        /// selects the bulldozer case, and its entries supply the bucket joints for bulldozer and
        /// motor grader gadgets.
        /// </summary>
        private WheelLoaderControl[] wheelLoaderArray;
        private DumperControl dumperControl;
        private ExcavatorControl excavatorControl;
        private ExcavatorLoaderControl excavatorLoaderControl;
        private MotorGraderControl _motograderControl;
        private VPHydraulicTrackedVehicleController trackedVehicleController;
        /// <summary>
        /// Name of the layer the wheel colliders move to in EnablePhysics. If no layer has this
        /// name, the wheels keep their current layer.
        /// </summary>
        public string mqWheelLayer = "P_MaqSimWheel";
        /// <summary>
        /// Rigidbodies found under the physics rigidbody. This includes the root body itself, since
        /// GetComponentsInChildren also searches the object it is called on.
        /// </summary>
        private List<Rigidbody> _bodies = new List<Rigidbody>();
        private List<VPVehicleJoint> _joints = new List<VPVehicleJoint>();

        [Inject] private ICoroutineService coroutineService;

        #region Instantiate

        protected override void InstantiatePhysics(Transform p)
        {
            base.InstantiatePhysics(p);

            // Single controls are read only from the physics root object. A control that sits on a
            // child is seen only through wheelLoaderArray.
            wheelLoaderControl = vehiclePhysics.GetComponent<WheelLoaderControl>();
            wheelLoaderArray = vehiclePhysics.GetComponentsInChildren<WheelLoaderControl>(
                true);

            dumperControl = vehiclePhysics.GetComponent<DumperControl>();
            excavatorControl = vehiclePhysics.GetComponent<ExcavatorControl>();
            excavatorLoaderControl = vehiclePhysics.GetComponent<ExcavatorLoaderControl>();
            trackedVehicleController = vehiclePhysics.GetComponent<VPHydraulicTrackedVehicleController>();

            _motograderControl = vehiclePhysics.GetComponent<MotorGraderControl>();
            _bodies = vehiclePhysics.cachedRigidbody.GetComponentsInChildren<Rigidbody>().ToList();
            _joints = vehiclePhysics.cachedRigidbody.GetComponentsInChildren<VPVehicleJoint>()
                .ToList();

            // Leaves the machine frozen after instantiation. Cargo and gadgets are then attached
            // to kinematic bodies and disabled joints until EnablePhysics runs.
            DisablePhysics();
        }
        protected override void InstantiateCargo(UnityEngine.Transform p)
        {
            // The passed pivot is ignored. Cargo goes on the tool joint chosen by CargoPivot,
            // which needs the controls cached in InstantiatePhysics.
            base.InstantiateCargo(CargoPivot());
        }
        /// <summary>
        /// Takes the first present control in a fixed order: wheel loader, dumper, excavator,
        /// excavator loader. A backhoe has both wheel loader and excavator controls, so its cargo
        /// goes on the loader bucket. Returns null when the root has none of these controls.
        /// </summary>
        private Transform CargoPivot()
        {
            if (wheelLoaderControl != null)
            {
                return wheelLoaderControl.bucketJoint.transform;
            }
            else if (dumperControl != null)
            {
                return dumperControl.dumpBodyJoint.transform;
            }
            else if (excavatorControl != null)
            {
                return excavatorControl.bucketJoint.transform;
            }
            else if (excavatorLoaderControl != null)
            {
                return excavatorLoaderControl.frontBucketJoint.transform;
            }
            else
            {
                return null;
            }
        }
        protected override void InstantiateGadgets(UnityEngine.Transform p)
        {
            // Branch order matters. A backhoe also passes IsWheelLoader, and an excavator also
            // passes IsExcavatorLoader, so the narrower checks come first. The bulldozer and motor
            // grader branches are reached only when the root has no wheel loader, dumper or
            // excavator loader control. A machine with exactly two child loader controls is
            // treated as a bulldozer even if it also has a motor grader control.
            if (IsBackhoe())
            {
                // Gadget 0 goes on the loader bucket and gadget 1 on the excavator bucket. A
                // missing gadget 0 is only logged, and gadget 1 is still placed.
                Transform container0 = motorVehicleFactory.InstantiateGadget0Prefab();
                if (container0 == null)
                {
                    Debug.LogError("Wheel Loader Container prefab 0 in Backhoe loader impossible to instantiate. Check vehicle pieces database for this vehicle"
                    );
                }
                else
                {
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                         wheelLoaderControl.bucketJoint.transform, container0);
                }
                Transform sandblocker = motorVehicleFactory.InstantiateGadget1Prefab();
                if (sandblocker == null)
                {
                    Debug.LogError("Excavator container prefab 1 in Backhoe loader impossible to instantiate. Check vehicle pieces database for this vehicle"
                    );
                    return;
                }
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                    excavatorControl.bucketJoint.transform, sandblocker);
            }
            else if (IsWheelLoader())
            {
                Transform container0 = motorVehicleFactory.InstantiateGadget0Prefab();
                if (container0 == null)
                {
                    Debug.LogError("Container prefab 0 in Wheel Loader impossible to instantiate. Check vehicle pieces database for this vehicle"
                    );
                    return;
                }

                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                    wheelLoaderControl.bucketJoint.transform, container0);
            }
            else if (IsDumper())
            {
                Transform container0 = motorVehicleFactory.InstantiateGadget0Prefab();
                if (container0 == null)
                {
                    Debug.LogError("Container prefab 0 in Dumper impossible to instantiate. Check vehicle pieces database for this vehicle"
                    );
                    return;
                }

                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                    dumperControl.dumpBodyJoint.transform, container0);
            }
            else if (IsExcavator())
            {
                // Gadget 0 goes on the front bucket joint, and gadget 1 goes on the control's own
                // object rather than on a joint. Each failure is logged separately, and the
                // collider tags are added either way.
                Transform container0 = motorVehicleFactory.InstantiateGadget0Prefab();
                if (container0 == null)
                {
                    Debug.LogError("Container prefab 0 in Excavator impossible to instantiate. Check vehicle pieces database for this vehicle"
                    );
                }
                else
                {
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                         excavatorLoaderControl.frontBucketJoint.transform,
                         container0.transform);
                }
                Transform sandblocker = motorVehicleFactory.InstantiateGadget1Prefab();
                if (sandblocker == null)
                {
                    Debug.LogError("sandBlocker prefab 1 in Excavator impossible to instantiate. Check vehicle pieces database for this vehicle"
                    );
                }
                else
                {
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                        excavatorLoaderControl.transform, sandblocker.transform);
                }

                InjectMultitagInExcavator();
            }
            else if (IsBulldozer())
            {
                // Each bulldozer blade is chosen by position, not by array order. The bucket
                // furthest forward gets gadget 0, and the one furthest back gets gadget 1.
                Transform container0 = motorVehicleFactory.InstantiateGadget0Prefab();
                if (container0 == null)
                {
                    Debug.LogError("Front Container prefab 0 in Bulldozer impossible to instantiate. Check vehicle pieces database for this vehicle");
                }
                else
                {
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                        GetFrontBucketInWheelLoaderArray(), container0);
                }

                Transform container1 = motorVehicleFactory.InstantiateGadget1Prefab();
                if (container1 == null)
                {
                    Debug.LogError("Back Container prefab 1 in Bulldozer impossible to instantiate. Check vehicle pieces database for this vehicle");
                    return;
                }
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                    GetBackBucketInWheelLoaderArray(), container1);


            }
            else if (IsExcavatorLoader())
            {
                Transform container0 = motorVehicleFactory.InstantiateGadget0Prefab();
                if (container0 == null)
                {
                    Debug.LogError("Container prefab 0 in Excavator Loader impossible to instantiate. Check vehicle pieces database for this vehicle");
                }
                else
                {
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                         excavatorLoaderControl.frontBucketJoint.transform, container0);
                }
                Transform sandblocker = motorVehicleFactory.InstantiateGadget1Prefab();
                if (sandblocker == null)
                {
                    Debug.LogError("sandBlocker prefab 1 in Excavator Loader impossible to instantiate. Check vehicle pieces database for this vehicle"
                    );
                }
                else
                {
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                        excavatorLoaderControl.transform, sandblocker.transform);
                }

                InjectMultitagInExcavatorLoader();
            }
            else if (IsMotograder())
            {
                // Gadget 0 rides on the moldboard tip joint. Gadget 1 goes on the first child
                // loader control's bucket, so this step needs at least one WheelLoaderControl
                // under the physics root.
                Transform container0 = motorVehicleFactory.InstantiateGadget0Prefab();
                if (container0 == null)
                {
                    Debug.LogError("Front Container prefab 0 in Motograder impossible to instantiate. Check vehicle pieces database for this vehicle");
                }
                else
                {
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                          _motograderControl.moldboardTip.joint.transform, container0);
                }

                Transform container1 = motorVehicleFactory.InstantiateGadget1Prefab();
                if (container1 == null)
                {
                    Debug.LogError("Back Container prefab 1 in Motograder impossible to instantiate. Check vehicle pieces database for this vehicle");
                    return;
                }
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(
                    wheelLoaderArray[0].bucketJoint.transform, container1);
            }
        }
        /// <summary>
        /// Adds a new MultiTag carrying the excavator-collider tag to each given object.
        /// </summary>
        void InjectExcavatorMultitag(List<GameObject> GOs)
        {
            foreach (GameObject item in GOs)
            {
                item.AddComponent<MultiTag>().AddTag(Tags.ExcavatorColliders);
            }
        }
        /// <summary>
        /// Tags both track colliders and the front bucket joint object. The excavator loader
        /// version below tags the arm joint instead of the bucket.
        /// </summary>
        void InjectMultitagInExcavator()
        {
            List<GameObject> GOs = new List<GameObject>();

            GOs.Add(trackedVehicleController.leftTrackCollider.gameObject);
            GOs.Add(trackedVehicleController.rightTrackCollider.gameObject);
            GOs.Add(excavatorLoaderControl.frontBucketJoint.gameObject);

            InjectExcavatorMultitag(GOs);
        }
        void InjectMultitagInExcavatorLoader()
        {
            List<GameObject> GOs = new List<GameObject>();

            GOs.Add(trackedVehicleController.leftTrackCollider.gameObject);
            GOs.Add(trackedVehicleController.rightTrackCollider.gameObject);
            GOs.Add(excavatorLoaderControl.armJoint.gameObject);

            InjectExcavatorMultitag(GOs);
        }
        private bool IsBackhoe()
        {
            return (wheelLoaderControl != null &&
                    excavatorControl != null);
        }
        private bool IsDumper()
        {
            return dumperControl != null;
        }

        /// <summary>
        /// An excavator is an excavator-loader control with no rear bucket joint. With a rear
        /// bucket, the same control counts as an excavator loader.
        /// </summary>
        private bool IsExcavator()
        {
            return (excavatorLoaderControl != null &&
                    excavatorLoaderControl.rearBucketJoint == null);
        }
        private bool IsExcavatorLoader()
        {
            return excavatorLoaderControl != null;
        }
        private bool IsWheelLoader()
        {
            return wheelLoaderControl != null;
        }
        private bool IsBulldozer()
        {
            // Counts controls on children too, inactive ones included, and needs exactly two. One
            // or three controls do not qualify.
            return wheelLoaderArray.Length == 2;
        }
        private bool IsMotograder()
        {
            return _motograderControl != null;
        }
        /// <summary>
        /// Returns the bucket with the largest z in the physics root's local space, that is, the
        /// one furthest along its forward axis. Example: buckets at local z 3.2 and -2.5 give the
        /// 3.2 bucket. On a tie, the earlier entry is kept; an empty array gives null.
        /// </summary>
        private Transform GetFrontBucketInWheelLoaderArray()
        {
            Transform front = null;
            float maxZ = float.NegativeInfinity;
            foreach (var item in wheelLoaderArray)
            {
                var bucket = item.bucketJoint.transform;
                Vector3 localPos =
                   vehiclePhysics.transform.InverseTransformPoint(bucket.position);
                if (localPos.z > maxZ)
                {
                    maxZ = localPos.z;
                    front = bucket;
                }
            }

            return front;
        }
        /// <summary>
        /// Mirror of the front search that keeps the smallest local z. With buckets at 3.2 and
        /// -2.5, the -2.5 bucket is returned; an empty array gives null.
        /// </summary>
        private Transform GetBackBucketInWheelLoaderArray()
        {
            Transform front = null;
            float maxZ = float.PositiveInfinity;
            foreach (var item in wheelLoaderArray)
            {
                var bucket = item.bucketJoint.transform;
                Vector3 localPos =
                   vehiclePhysics.transform.InverseTransformPoint(bucket.position);
                if (localPos.z < maxZ)
                {
                    maxZ = localPos.z;
                    front = bucket;
                }
            }

            return front;
        }
        #endregion

        #region Parsed Settings
        protected override void ApplySerializedSettings()
        {
            base.ApplySerializedSettings();
            // A machine may stall when its settings allow it or when its gearbox is anything but
            // automatic. Example: a manual gearbox with canStall false still stalls, while an
            // automatic one stalls only if canStall is true.
            bool canStall = serializedSettings.canStall ||
                            parsedSettings.gearboxType != VPGearbox.Type.Automatic;

            dynamics.GetInteriorComponent<IEngine>().CanStall = canStall;
        }

        /// <summary>
        /// Replaces the motor version without calling it. Skin, cargo load, embedded systems and
        /// the manual-only stall rule from UserVehicleMotor are not applied here.
        /// </summary>
        protected override void ApplyParsedSettings()
        {
            if (serializedSettings.hasGearbox)
            {
                // SetTransmission resolves to this class's empty override, so no gearbox or clutch
                // values are written here.
                SetTransmission();
            }
            if (parsedSettings.inclinometer)
            {
                IInclinometer inclinometer = dynamics.GetInteriorComponent<IInclinometer>();
                // A machine without an inclinometer component is skipped here rather than
                // dereferenced.
                if (inclinometer != null)
                {
                    inclinometer.ApplyParsedSettings(true);
                }
            }
            // All three aid flags are false here, while the motor version passes true for each.
            SetAids(false, false, false);
        }
        #endregion
        #region Disabling/ Enabling
        /// <summary>
        /// Does not call the base version. It freezes the root and every cached body, marks physics
        /// off, deactivates, stops contact processing, and only then disables the joints.
        /// </summary>
        public override void DisablePhysics()
        {
            vehiclePhysics.cachedRigidbody.isKinematic = true;
            foreach (Rigidbody body in _bodies)
            {
                body.isKinematic = true;
            }

            PhysicsEnabled = false;

            SetActive(false);
            vehiclePhysics.disableContactProcessing = true;
            // Writes the same data entry that the motor and motorcycle versions set when physics
            // is disabled.
            vehiclePhysics.data.Set(0, 9, -1);

            foreach (VPVehicleJoint joint in _joints)
            {
                joint.enabled = false;
            }
        }
        /// <summary>
        /// Reverses DisablePhysics. Joints are enabled before the bodies become dynamic,
        /// dependencies are refreshed once everything is active, and wheel colliders move to the
        /// machine layer last.
        /// </summary>
        public override void EnablePhysics()
        {
            foreach (VPVehicleJoint joint in _joints)
            {
                joint.enabled = true;
            }

            foreach (Rigidbody body in _bodies)
            {
                body.isKinematic = false;
            }

            vehiclePhysics.cachedRigidbody.isKinematic = false;

            SetActive(true);

            vehiclePhysics.disableContactProcessing = false;

            dynamics.RefreshInternalDependencies();

            PhysicsEnabled = true;

            ChangeWheelsLayer();
        }
        /// <summary>
        /// Runs the same enabling sequence as EnablePhysics after a 0.1 s wait, but does not move
        /// the wheels to the machine layer. As an iterator, it does nothing until a coroutine
        /// runner steps through it.
        /// </summary>
        IEnumerator<float> DelayEnablingRigidbody()
        {
            yield return CoroutineUtils.WaitForSeconds(0.1f);
            foreach (VPVehicleJoint joint in _joints)
            {
                joint.enabled = true;
            }

            foreach (Rigidbody body in _bodies)
            {
                body.isKinematic = false;
            }

            vehiclePhysics.cachedRigidbody.isKinematic = false;

            SetActive(true);

            vehiclePhysics.disableContactProcessing = false;

            dynamics.RefreshInternalDependencies();

            PhysicsEnabled = true;
        }
        private void ChangeWheelsLayer()
        {
            // NameToLayer returns -1 for an unknown name, so a missing layer leaves every wheel
            // untouched.
            int layer = LayerMask.NameToLayer(mqWheelLayer);
            if (layer < 0)
            {
                return;
            }

            foreach (var w in vehiclePhysics.wheelState)
            {
                w.wheelCol.gameObject.layer = layer;
            }
        }
        /// <summary>
        /// Reparents a child while keeping its authored local offset. Assigning parent keeps the
        /// world pose, so the saved local position and rotation are written back afterwards.
        /// Objects with a camera Pivot or rearview descriptor anywhere in their hierarchy go under
        /// the camera target when one exists; everything else goes on the physics root.
        /// </summary>
        public override void AddChild(Transform t)
        {
            var localPos = t.localPosition;
            var localRot = t.localRotation;
            if (t.GetComponentInChildren<Pivot>() != null ||
                t.GetComponentInChildren<RearviewDescriptor>())
            {
                if (vehicleIntegration.cameraTarget != null)
                {
                    t.parent = vehicleIntegration.cameraTarget.transform;
                }
                else
                {
                    t.parent = vehiclePhysics.transform;
                }
            }
            else
            {
                t.parent = vehiclePhysics.transform;
            }
            t.localPosition = localPos;
            t.localRotation = localRot;
        }
        #endregion
        /// <summary>
        /// Empty override, so the motor version's gearbox type, clutch and idle throttle changes
        /// are not made for machines.
        /// </summary>
        protected override void SetTransmission()
        {
        }
        public override void Dispose()
        {
            base.Dispose();
            // The base Dispose only disposes the windshield; the cached body and joint lists are
            // emptied here.
            _bodies.Clear();
            _joints.Clear();
        }
    }
}
