/*
 * A two-wheeled vehicle that registers its serialized gearbox under IGearbox during physics
 * initialisation and its gearbox state machine under IGearStateMachine during vehicle
 * initialisation.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
    public class Motorcycle : TwoWheelsVehicle {

        [SerializeField]
        private GearboxController gearboxController;

        [SerializeField]
        private GearboxStateMachine gearboxStateMachine;

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();
            /* Inyección del componente relacionado con la gestión de la caja de cambios */
            AddInteriorComponent(typeof(IGearbox), gearboxController);
            // The gearbox is registered and added to the internal dependencies before it is
            // injected from the physics store.
            AddToInternalDependencies(gearboxController);
            InjectVehiclePhysics(gearboxController);
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();
            AddInteriorComponent(typeof(IGearStateMachine), gearboxStateMachine);
            InjectVehicle(gearboxStateMachine);
        }

    }

}
