/*
 * Reach stacker motor vehicle. InstantiateGadgets places the spreader gadget under the parent of
 * the given transform, and InitUserVehicleBehaviours adds an animation handler that ties the
 * spreader dynamics to the forklift model descriptor.
 */
using UnityEngine;
using VehicleDynamics;
using TellaDor.Services.EnvironmentService;
using Zenject;
using TellaDor.Vehicles;

namespace TellaDor.Vehicles
{
    [RequireComponent(typeof(MotorVehicle))]
    public class UserVehicleReachStacker : UserVehicleMotor
    {
        Spreader spreader;
	    public ReachStackerAnimationHandler reachstackerAnimationHandler;


	    protected override void InstantiateGadgets(Transform p)
	    {
	        // Base gadget setup is not called; only the spreader is created.
	        spreader = motorVehicleFactory.InstantiateSpreader();
	        TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p.parent, spreader.transform);
	    }

	    protected override void InitUserVehicleBehaviours()
	    {
	        base.InitUserVehicleBehaviours();

	        ForkliftDescriptor forkliftDescriptor = Model3D.GetComponent<ForkliftDescriptor>();
		    ISpreader spreaderDynamice = Dynamics.GetInteriorComponent<ISpreader>();
		    reachstackerAnimationHandler = new ReachStackerAnimationHandler(spreaderDynamice, forkliftDescriptor);
			AddUserVehicleBehaviour(reachstackerAnimationHandler);
	    }

	    protected override void ApplyParsedSettings()
	    {
            // Replaces the base settings step with the transmission setup alone.
            SetTransmission();
        }
	}
}
