/*
 * Configures a trailer on top of the Vehicle base: it adds an aids controller and an optional
 * rollover generator, registers its doors, and sets up the suspension modifier when a cargo
 * manager exists. Braking distance and maximum speed come from vehicleAhead, the vehicle linked
 * through SetVehicleBehind. Reposition moves only the cargo manager and does not call the base.
 */
using JetBrains.Annotations;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;
using VehiclePhysics;

namespace VehicleDynamics
{
    [PublicAPI]
    public class Trailer : Vehicle
    {
        [SerializeField] protected DoorCollection doors;
        
        [SerializeField] private SuspensionModifier suspensionModifier;

        private AidsController aids;
        private RolloverGenerator rolloverGenerator;

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();
            
            aids = new AidsController();
            InjectVehiclePhysics(aids);
            AddInteriorComponent(typeof(IAids), aids);
            
            rolloverGenerator = GetComponentInChildren<RolloverGenerator>(true);
            // Passed as optional, so a trailer without a RolloverGenerator child is accepted.
            InjectVehiclePhysics(rolloverGenerator, true); //When it is born the component exist.
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();

            AddInteriorComponent(typeof(IDoorCollection), doors);
            InjectVehicle(doors);

            //Suspension modifier needs to "Setup" after cargoman.
            if (cargoManager != null)
            {
                // cargoManager is assigned in the base physics stage, which Init runs before this
                // method, so the null check reflects whether a CargoManager child was found.
                suspensionModifier.Setup(VehicleBase, cargoManager);
            }
        }

        public override float TheoricalBrakingDistanceInMeters()
        {
            // Needs a vehicle ahead linked through SetVehicleBehind; with none, reading
            // vehicleAhead throws.
            return vehicleAhead.TheoricalBrakingDistanceInMeters();
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return vehicleAhead.MaxSpeedInKilometersPerHour();
        }

        public override void Reposition(Vector3 position, Quaternion rot)
        {
            if (cargoManager != null)
            {
                cargoManager.Reposition(position, rot);
            }
        }
    }
}
