using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
    /// <summary>
    /// Two-wheeler whose gearbox is a CVT.
    /// </summary>
    public class Scooter : TwoWheelsVehicle {

        [SerializeField]
        private CVT cvt;

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();
            /* Inyección del componente relacionado con la gestión de la caja de cambios */
            AddInteriorComponent(typeof(IGearbox), cvt);
            // The CVT is registered as IGearbox and added to internal dependencies.
            AddToInternalDependencies(cvt);
            InjectVehiclePhysics(cvt);
        }

        protected override void Update()
        {
            // There is no base call, so only the CVT advances in this Update.
            cvt.Update();
        }

    }

}
