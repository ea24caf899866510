/*
 * Trailer hitched behind a front vehicle. Setup stores both factories, the front vehicle and its
 * physics controller, and the motor vehicle. Instantiate then adds a behind joint to the front
 * vehicle and builds the trailer's physics, cargo, front joint and model.
 * InitUserVehicleBehaviours creates the physical joint, matches inertia and adds parking brakes
 * tied to the front vehicle. EnablePhysics and DisablePhysics connect and disconnect that joint
 * around the base calls. The front vehicle must already be built, since Setup looks up its
 * controller.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

namespace TellaDor.Vehicles
{
    [RequireComponent(typeof(Trailer))]
    public class UserVehicleTrailer : BaseUserVehicle
    {
        VehicleFactory.VehicleFactory frontVehicleFactory;
        VehicleFactory.TrailerFactory trailerFactory;
        BrakeAllWheelsOnParkingMode brakeAllWheelsOnParkingMode;
        BaseUserVehicle frontVehicle;
        VPVehicleController frontVehicleController;
        Trailer trailer;
        JointUtils joint;
        PlateController plate;
	    BaseUserVehicle motorVehicle;

        public override void Initialize(Transform t, VehicleFactory.VehicleFactory myFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory, BaseUserVehicle motorVehicle)
		{
			Setup(t, (VehicleFactory.TrailerFactory)myFactory, frontUserVehicle, frontFactory, motorVehicle);
            Initialize();
        }

        void Setup(Transform p, VehicleFactory.TrailerFactory trailerFactory, BaseUserVehicle userFrontVehicle, VehicleFactory.VehicleFactory frontVehicleFactory, BaseUserVehicle motorVehicle)
        {
            this.frontVehicleFactory = frontVehicleFactory;
            this.trailerFactory = trailerFactory;
            Id = trailerFactory.Id;
            parent = p;
            frontVehicle = userFrontVehicle;
            // Looked up now because Instantiate parents the behind joint to this controller, and
            // the hitch and bellows are solved against it.
            frontVehicleController = userFrontVehicle.GetComponentInVehicle<VPVehicleController>();
            parsedSettings = trailerFactory.ParsedSettings;
            serializedSettings = trailerFactory.SerializedSettings;
	        this.motorVehicle = motorVehicle;
			SetVehicleFactory(trailerFactory);
        }

        protected override void Instantiate()
        {
            // The front vehicle's behind joint is created first so that SolveBellows and
            // SolveHitch can find it.
            InstantiateBehindJointInFrontVehicle(frontVehicleController.transform);
            InstantiateTrailer();
        }

        void InstantiateBehindJointInFrontVehicle(Transform parent)
        {
            JointDescriptor behindJoint = frontVehicleFactory.InstantiateBehindJoint();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(parent, behindJoint.transform);
        }

        void InstantiateTrailer()
        {
            SetRootAndCacheComponents(parent);

            InstantiatePhysics(transform);
	        // The steering target is the motor vehicle passed in, which may differ from the
	        // immediate front vehicle.
	        SetTownJointDependencies(vehiclePhysics.transform, motorVehicle.Transform);
            InstantiateCargo(vehiclePhysics.transform);
            InstantiateTrailerJoint(vehiclePhysics.transform);
            InstantiateModel(vehiclePhysics.transform);

            SetActive(false);
        }

	    void SetTownJointDependencies(Transform transform, Transform town)
	    {
		    VehiclePhysics.Specialized.MultibodySteering mbSteer = transform
			    .GetComponentInChildren<VehiclePhysics.Specialized.MultibodySteering>();

		    // Only trailers with multibody steering get a target.
		    if (ObjectUtil.IsNotNull(mbSteer)) mbSteer.target = town;
	    }

	    protected override void SetRootAndCacheComponents(Transform p)
        {
            base.SetRootAndCacheComponents(p);

            trailer = GetComponent<Trailer>();
        }

        protected virtual void InstantiateCargo(Transform p)
        {
            // Cargo is created only when the serialized cargo settings ask for it.
            if (serializedSettings.CargoSettings.hasCargo)
            {
                CargoManager cargo = trailerFactory.InstantiateCargo();
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, cargo.transform);
            }
        }

        void InstantiateTrailerJoint(Transform parent)
        {
            JointDescriptor frontJoint = trailerFactory.InstantiateFrontJoint();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(parent, frontJoint.transform);
            // Bellows and hitch are each matched to their counterpart on the front vehicle's
            // behind joint, but only if the front joint carries that descriptor.
            SolveBellows(frontJoint.transform);
            SolveHitch(frontJoint.transform);
        }

        void SolveHitch(Transform jointParent)
        {
            BackHitchDescriptor backHitchDescriptor = jointParent.GetComponent<BackHitchDescriptor>();
            if (ObjectUtil.IsNotNull(backHitchDescriptor))
            {
                HitchDescriptor hitchDescriptor = JointUtils.GetBehindJointDescritor(frontVehicleController).GetComponent<HitchDescriptor>();
                backHitchDescriptor.Solve(hitchDescriptor);
            }
        }
        
        void SolveBellows(Transform jointParent)
        {
            BackBellowsDescriptor backBellowsDescriptor = jointParent.GetComponent<BackBellowsDescriptor>();
            if (ObjectUtil.IsNotNull(backBellowsDescriptor))
            {
                BellowsDescriptor bellowsDescriptor =
                    JointUtils.GetBehindJointDescritor(frontVehicleController).GetComponent<BellowsDescriptor>();
                backBellowsDescriptor.Solve(bellowsDescriptor);
            }
        }

        /// <summary>
        /// Base behaviours are not initialized; the trailer sets up only its own plate, propulsion,
        /// descriptors, joint and parking brakes.
        /// </summary>
        protected override void InitUserVehicleBehaviours()
        {
            plate = new PlateController(Model3D);
            plate.Create();

            ResolvePropulsion();
            ResolveOtherDescriptors();

            // This joint between the front controller and this physics is used by Reposition,
            // Connect, Disconnect and Dispose, so those calls need this method to have run.
            joint = JointUtils.Create(frontVehicleController, vehiclePhysics);

            MatchInertiaHandler.Setup(vehiclePhysics, frontVehicleController);
            TriangleJointHandler.Setup(vehiclePhysics, Model3D);

            brakeAllWheelsOnParkingMode = new BrakeAllWheelsOnParkingMode(Dynamics, frontVehicle);
            AddUserVehicleBehaviour(brakeAllWheelsOnParkingMode);
        }

        public override void SetPosition(Vector3 position, Quaternion rotation)
        {
            // The joint is repositioned before the body is moved.
            joint.Reposition();
            dynamics.Reposition(position, rotation);
        }

        protected override void ApplyParsedSettings()
        {
            // Places the trailer at zero position and identity rotation before skin, nesting and
            // load are applied.
            SetPosition(Vector3.zero, Quaternion.identity);
            SetSkin();
            SetNestedVehicle();
            // Load is applied only when the trailer has cargo.
            if (serializedSettings.CargoSettings.hasCargo) SetLoad();
            SetAids(true, true, true);
        }

        void SetNestedVehicle()
        {
            // Registers this trailer as the vehicle behind the front one.
            frontVehicle.GetComponentInVehicle<Vehicle>().SetVehicleBehind(trailer);
        }

        public override void EnablePhysics()
        {
            // The joint connects before physics is enabled, and DisablePhysics disconnects it only
            // after physics is disabled.
            joint.Connect();
            base.EnablePhysics();
        }

        public override void DisablePhysics()
        {
            base.DisablePhysics();
            joint.Disconnect();
        }

        public BaseUserVehicle GetFrontVehicle()
        {
            return frontVehicle;
        }

        public override void Dispose()
        {
            // Releases only the joint; the base Dispose is not called.
            joint.Dispose();
        }
    }
}
