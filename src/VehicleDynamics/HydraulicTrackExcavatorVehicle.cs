/*
 * Base class for tracked hydraulic excavators, registering the parts shared by the backhoe and
 * loader variants. Vehicle initialisation creates a multi-blockable ignition controller and
 * tracks, and picks up hydraulic prelubrication, the fuel tank and sensors from the children.
 * Physics initialisation creates the engine and fetches the breakdown controller, rabbit-turtle
 * control and inclinometer. Initialisation without dependencies only adds the machinery input when
 * one is present. Update advances the engine each frame, and the two metric methods return fixed
 * values.
 */
using UnityEngine;
using TellaDor.Services;
using VehiclePhysics;
using Zenject;
using VehicleDynamics.Sensor;
using VehicleDynamics.Input;
using VehicleDynamics.Breakdown;

namespace VehicleDynamics {
    /*
     * Clase que representa a un vehículo de tipo excavadora de cadenas.
     */
    public class HydraulicTrackExcavatorVehicle : Vehicle {

        private Engine engine;
        private FuelTank fuelTank;
        private IBreakdownController breakDownController;
        private TrackVehicleRabbitTurtleControl rabbitTurtleControl;

        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();

            var ignitionController = new MultiBlockableIgnitionController();
            // One ignition instance serves both interfaces, so both lookups return the same object
            // and share its state.
            AddInteriorComponent(typeof(IIgnitionController), ignitionController);
            AddInteriorComponent(typeof(IIgnitionControllerWithBlocker), ignitionController);
            InjectVehicle(ignitionController);

            var hydraulicsPrelubrication = GetComponentInChildren<HydraulicsPrelubrication>(includeInactive: true);
            AddInteriorComponent(typeof(IHydraulicsPrelubrication), hydraulicsPrelubrication);
            InjectVehicle(hydraulicsPrelubrication);

            this.fuelTank = GetComponentInChildren<FuelTank>(includeInactive: true);
            AddInteriorComponent(typeof(IFuelTank), this.fuelTank);
            InjectVehicle(this.fuelTank);

            var hydraulicTracks = new HydraulicTracks();
            AddInteriorComponent(typeof(ITracks), hydraulicTracks);
            InjectVehicle(hydraulicTracks);

            var sensorController = GetComponentInChildren<SensorController>(includeInactive: true);
            AddInteriorComponent(typeof(ISensorController), sensorController);
            InjectVehicle(sensorController);
        }

        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();

            this.engine = new Engine();
            AddInteriorComponent(typeof(IEngine), this.engine);
            AddToInternalDependencies(this.engine);
            InjectVehiclePhysics(this.engine);

            // Requires a BaseBreakdownController among the children, because the cast before Init
            // fails on null or on another implementation.
            this.breakDownController = GetComponentInChildren<IBreakdownController>(includeInactive: true);
            AddInteriorComponent(typeof(IBreakdownController), this.breakDownController);
            ((BaseBreakdownController)this.breakDownController).Init();

            this.rabbitTurtleControl = GetComponentInChildren<TrackVehicleRabbitTurtleControl>(includeInactive: true);
            AddInteriorComponent(typeof(IRabbitTurtleControl), this.rabbitTurtleControl);
            InjectVehiclePhysics(this.rabbitTurtleControl, true);

            var inclinometerController = GetComponentInChildren<InclinometerController>(includeInactive: true);
            AddInteriorComponent(typeof(IInclinometer), inclinometerController);
            InjectVehiclePhysics(inclinometerController, true);
        }

        protected override void InitComponentsWithoutDependencies()
        {
            base.InitComponentsWithoutDependencies();
            MachineryInput machineryInput = GetComponent<MachineryInput>();
            // Unlike the other lookups, the machinery input is registered only when present, and
            // it is searched for on this same object only, since GetComponent does not search
            // children.
            if (machineryInput != null)
            {
                AddInteriorComponent(typeof(IMachineryInput), machineryInput);
            }
        }

        /*
         * Método Update, se ejecuta al comienzo del frame
         */
        protected virtual void Update()
        {
            // There is no null check here, so the engine, which is only set during physics
            // initialisation, must exist before the first frame.
            this.engine.Update();
        }

        public override float TheoricalBrakingDistanceInMeters()
        {
            // Fixed value, independent of the vehicle's state; the max speed below works the same
            // way.
            return 2;
        }

        public override float MaxSpeedInKilometersPerHour()
        {
            return 1;
        }

    }

}
