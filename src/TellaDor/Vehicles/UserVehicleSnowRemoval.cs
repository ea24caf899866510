/*
 * Snow plow motor vehicle that mounts a plow gadget and a salt spreader. InitUserVehicleBehaviours
 * then adds a plow animation handler and links the salt spreader to the plow dynamics.
 */
using UnityEngine;
using UnityEngine.Serialization;
using VehicleDynamics;
using Zenject;
using TellaDor.Services;

namespace TellaDor.Vehicles
{
    [RequireComponent(typeof(MotorVehicle))]
    public class UserVehicleSnowRemoval : UserVehicleMotor
    {
	    SaltSpreaderHandler _saltSpreader;

	    [Inject]
	    private INetworkMessageService netMessageService;

        protected override void InstantiateGadgets(Transform p)
        {
			// Base gadget setup is not called. The plow gadget hangs under p, while the salt
			// spreader goes under the 3D model, which must already exist at this point.
			Transform gadgetTransform = motorVehicleFactory.InstantiateGadget0Prefab();
			TransformUtils.AddChildAndResetItsLocalPositionAndRotation(p, gadgetTransform);
			_saltSpreader = motorVehicleFactory.InstantiateSaltSpreader();
			TransformUtils.AddChildAndResetItsLocalPositionAndRotation(Model3D.transform, _saltSpreader.transform);
		}

	    protected override void InitUserVehicleBehaviours()
	    {
	        base.InitUserVehicleBehaviours();

	        SnowPlowDescriptor snowPlowDescriptor = Model3D.GetComponent<SnowPlowDescriptor>();
		    ISnowPlow snowPlow = Dynamics.GetInteriorComponent<ISnowPlow>();

		    AddSnowPlowAnimation(snowPlow, snowPlowDescriptor);

		    // Relies on InstantiateGadgets having created _saltSpreader.
		    _saltSpreader.Init(snowPlow);

		    //CHAPUZA PARA EL BUG DEL DOBLE RIGIDBODY EN TERRENO (Altitud)
		    vehiclePhysics.cachedRigidbody.inertiaTensor = vehiclePhysics.cachedRigidbody.inertiaTensor;
	    }

	    void AddSnowPlowAnimation(ISnowPlow snowPlow, SnowPlowDescriptor snowPlowDescriptor)
	    {
		    // The handler is also given the injected network message service.
		    SnowPlowAnimationHandler snowPlowAnimator = new SnowPlowAnimationHandler(snowPlow, snowPlowDescriptor, netMessageService);
		    AddUserVehicleBehaviour(snowPlowAnimator);
	    }
	}
}
