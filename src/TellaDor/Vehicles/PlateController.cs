/*
 * Wraps a plate creator built from the vehicle model. Create initializes it in simulation mode, or
 * logs an error if none was built, and the per-frame hooks do nothing.
 */
namespace TellaDor.Vehicles
{
    using UnityEngine;

    public class PlateController : IUserVehicleBehaviourDeprecated
    {
        private PlateCreator creator;

        public PlateController(GameObject model3D)
        {
            creator = DescriptorCreators<PlateDescriptor, PlateCreator>.Create(model3D);
        }

        public void Create()
        {
            if (ObjectUtil.IsNotNull(creator))
            {
                creator.InitializeCreator(SimulatorModes.Mode.Simulation);
            }
            else
            {
                Debug.LogError("PlateController is null");
            }
        }

        public void OnFixedUpdate()
        {
        }

        public void OnUpdate()
        {
        }
    }
}
