/*
 * Builds a basic car. Initialize stores the factory and settings, runs the shared initialization
 * and then creates the in-behaviours. Instantiate builds the physics object under the root, hangs
 * the fuel tank, perception, model and camera pivot beneath it, and leaves the vehicle inactive.
 * SetTransmission is shared with subclasses through the protected factory field and configures
 * gearbox, clutch and idle throttle on the physics controller from parsed settings.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using VehiclePhysics;
using Engine = VehiclePhysics.Engine;
using Perception;


namespace TellaDor.Vehicles
{
   [RequireComponent(typeof(MotorVehicle))]
    public class UserVehicleSimpleCar : BaseUserVehicle
    {
        protected MotorVehicleFactory motorVehicleFactory;

	    public override void Initialize(Transform transform, VehicleFactory.VehicleFactory myFactory, BaseUserVehicle frontUserVehicle, VehicleFactory.VehicleFactory frontFactory, BaseUserVehicle motorVehicle)
		{
            // Setup runs first so that the factory, parent and settings it stores are in place
            // before Initialize() runs.
            Setup(transform, (MotorVehicleFactory) myFactory);
            Initialize();
			InstantiateInBehaviours(transform, myFactory, frontUserVehicle, frontFactory);
		}

	    public override void DisablePhysics()
	    {
	        base.DisablePhysics();
            // After the base disables physics, the Input channel's Key value is set to -1.
            vehiclePhysics.data.Set(Channel.Input, InputData.Key, -1);
		}

	    protected override void Instantiate()
	    {
		    SetRootAndCacheComponents(parent);

            // Physics comes first because every later part is parented to
            // vehiclePhysics.transform.
            InstantiatePhysics(transform);
		    InstantiateFuelTank(vehiclePhysics.transform);
		    InstantiatePerception(vehiclePhysics.transform);
		    InstantiateModel(vehiclePhysics.transform);
		    InstantiateCameraPivot(vehiclePhysics.transform);

            // Left inactive; enabling it is up to the caller.
            SetActive(false);
	    }

	    protected override void ApplyParsedSettings()
	    {
	        SetTransmission();
	    }

	    void Setup(Transform p, MotorVehicleFactory motorVehicleFactory)
	    {
	        this.motorVehicleFactory = motorVehicleFactory;
	        parent = p;
			parsedSettings = motorVehicleFactory.ParsedSettings;
			serializedSettings = motorVehicleFactory.SerializedSettings;
			Id = motorVehicleFactory.Id;
			SetVehicleFactory(motorVehicleFactory);
	    }

	    void InstantiateFuelTank(Transform p)
	    {
		    BaseFuelTank fuelTank = motorVehicleFactory.InstantiateFuelTank();
		    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, fuelTank.transform);
	    }

	    void InstantiatePerception(Transform p)
	    {
		    VehiclePerceptionController perceptionController = motorVehicleFactory.InstantiatePerception();
		    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, perceptionController.transform);
		    this.perceptionController = perceptionController;
	    }

        protected void SetTransmission()
        {
            // Throws an InvalidCastException if vehiclePhysics is not a VPVehicleController.
            VPVehicleController vpVehiclePhysics = (VPVehicleController) vehiclePhysics;
            vpVehiclePhysics.gearbox.type = parsedSettings.gearboxType;

            // Automatic gets a limited torque converter clutch, automatic gear input set to 1 and
            // an idle throttle of up to 0.8. Manual gets a lock-ratio clutch with auto shift off.
            // Other gearbox types keep their clutch settings.
            if (vpVehiclePhysics.gearbox.type == Gearbox.Type.Automatic)
            {
                vpVehiclePhysics.clutch.type = Engine.ClutchType.TorqueConverterLimited;
                vpVehiclePhysics.data.Set(Channel.Input, InputData.AutomaticGear, 1);
                vpVehiclePhysics.engine.maxIdleThrottle = 0.8f;
            }
            else if (vpVehiclePhysics.gearbox.type == Gearbox.Type.Manual)
            {
                vpVehiclePhysics.clutch.type = Engine.ClutchType.LockRatio;
                vpVehiclePhysics.gearbox.autoShift = false;
            }
        }

        /// <summary>
        /// Virtual so that subclasses can place or replace the camera pivot.
        /// </summary>
        protected virtual void InstantiateCameraPivot(Transform p)
        {
            CameraPivotDescritor cameraPivotDescritor = motorVehicleFactory.InstantiateCameraPivot();
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, cameraPivotDescritor.transform);
        }
   }
}
