/*
 * Adapts a serialized GearPreselector to IGearPreselector. The vehicle base from the container's
 * Vehicle is handed to it in InitWithDependencies, its Update runs from this component's OnUpdate,
 * and the remaining members forward calls and reads unchanged.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    using UnityEngine;
    using Zenject;
    using VehicleDynamics;
    using VehicleDynamics.Components;
    using VehiclePhysics;

    public class GearboxPreselector : BaseVehicleComponent, IGearPreselector
    {
        [SerializeField] private GearPreselector gearPreselector;
        private VehicleBase vehicle;
        
        public int PreselectedGear => gearPreselector.PreselectedGear;
        public bool HasPreselectedGear => gearPreselector.HasPreselectedGear;

        public override void InjectDependencies(IContainer container)
        {
            vehicle = container.GetVehicleComponent<Vehicle>().VehicleBase;
        }
        
        public override void InitWithDependencies()
        {
            gearPreselector.SetVehiclePhysics(vehicle);
        }

        /// <summary>
        /// Ticks the preselector once for each OnUpdate this component receives.
        /// </summary>
        public override void OnUpdate()
        {
            gearPreselector.Update();
        }

        public void PreselectNeutral()
        {
            gearPreselector.PreselectNeutral();
        }

        public void ResetPreseletedGear()
        {
            gearPreselector.ResetPreseletedGear();
        }

        public void PreselectGear(int delta)
        {
            gearPreselector.PreselectGear(delta);
        }

        public void SetBlocked(bool isBlocked)
        {
            gearPreselector.SetBlocked(isBlocked);
        }

        public void SetPreselectedGearEnabled(bool isEnabled)
        {
            gearPreselector.SetPreselectedGearEnabled(isEnabled);
        }
    }
}
