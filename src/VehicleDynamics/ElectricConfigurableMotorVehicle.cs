/*
 * Sets up an electric motor vehicle. Physics initialisation casts the base to
 * VPElectricVehicleController, caches its top speed, and fetches and injects the cargo manager;
 * vehicle initialisation then links the suspension to that cargo. Linking a vehicle behind retunes
 * the suspension to that vehicle's cargo.
 */
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics {
    public class ElectricConfigurableMotorVehicle : Vehicle {

        [SerializeField]
        SuspensionModifier suspensionModifier;

        /* Variables Ixnofen Motrics*/
        private float maxSpeedInKmPerHour;
        /* Distance in meters*/
        private float theoricalBrakingDistanceInMeters;
        private VPElectricVehicleController vehicleController;

        public override float TheoricalBrakingDistanceInMeters()
        {
            // Recalculated on each call from the electric controller cached during physics
            // initialisation.
            theoricalBrakingDistanceInMeters = Utils.TheoricalBrakingDistanceInMeters(this.vehicleController);
            return theoricalBrakingDistanceInMeters;
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return this.maxSpeedInKmPerHour;
        }

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();

            this.vehicleController = (VPElectricVehicleController)this.vehicleBase;

            this.maxSpeedInKmPerHour = Utils.MaxSpeedInKmPerHour(this.vehicleController);
            // cargoManager is read here from the interior components already registered, and the
            // suspension setup in InitVehicleDependencyComponents only runs if this left it
            // non-null.
            this.cargoManager = this.GetInteriorComponent<CargoManager>();
            InjectVehiclePhysics(this.cargoManager, true);
        }

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();
            
            if (this.cargoManager != null)
            {
                this.suspensionModifier.Setup(this.VehicleBase, this.cargoManager);
            }
        }

        public override void SetVehicleBehind(Vehicle v)
        {
            base.SetVehicleBehind(v);
            ICargo cargo = v.GetInteriorComponent<ICargo>();
            // Only a trailing vehicle that exposes ICargo changes the suspension; any other
            // vehicle leaves the previous setup in place.
            if (cargo != null)
            {
                this.suspensionModifier.Setup(this.vehicleBase, cargo);
            }
        }

        protected override void Update()
        {
            base.Update();
            SleepWheelPatch();
        }
    }

}
