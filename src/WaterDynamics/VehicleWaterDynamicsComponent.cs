/*
 * Attaches the main vehicle's water effects to its front wheels. Init must run before
 * OnStartSpawn: it fetches the wheels descriptor through the injected service and destroys this
 * component at once if there is none. OnStartSpawn then finds VehicleWaterDynamics under that
 * descriptor and parents its left and right objects to the first axle's wheels, with their local
 * position and rotation reset.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;
using VehicleFactory;
using Zenject;

namespace WaterDynamics
{	
    public class VehicleWaterDynamicsComponent : BaseVehicleComponent
    {

		[Inject]
		private IVehicleService vehicleService;


		VehicleWaterDynamics vechicleWaterDynamics;
		VehiclePhysics.VPVehicleController vehicleController;

		private WheelsDescriptor wheelsDescr;



		public override void Init()
		{
			GetDescriptor();

		}

		public override void OnStartSpawn()
		{
			InitUserVehicleBehaviours();
		}

		private void GetDescriptor()
		{
			wheelsDescr = vehicleService.MainVehicle.GetComponentInVehicle<WheelsDescriptor>();
			if (wheelsDescr == null)
			{
				DestroyImmediate(this);
				return; 
			}
		}

		private void InitUserVehicleBehaviours()
		{
			vechicleWaterDynamics = wheelsDescr.GetComponentInChildren<VehicleWaterDynamics>();
			if (ObjectUtil.IsNotNull(vechicleWaterDynamics))
			{
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescr.axles[0].leftWheel.wheel, vechicleWaterDynamics.GetVisualLeft.transform);
				TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescr.axles[0].rightWheel.wheel, vechicleWaterDynamics.GetVisualRight.transform);
			}
		}
	}
}
