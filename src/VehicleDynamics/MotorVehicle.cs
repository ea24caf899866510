/*
 * Configures the general road-going motor vehicle and its optional equipment around a
 * VPVehicleController. Initialisation without dependencies adds the fifth wheel and a fork.
 * Physics initialisation caches the controller and top speed, wires the gearbox and gear
 * preselector, creates the engine and a driving-aids controller, and fetches speed control,
 * rabbit-turtle control, snow plow, breakdown controller and inclinometer. Vehicle initialisation
 * adds ignition, fuel, equipment from CreateIf factories, sensors, ramp, retarder, doors, offroad
 * and brake assistant. Update drives the preselector and engine and adjusts the physics sleep
 * criteria each frame.
 */
using TellaDor.Services;
using UnityEngine;
using VehiclePhysics;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using VehicleDynamics.Breakdown;
using Zenject;
using TellaDor;

namespace VehicleDynamics {
    public class MotorVehicle : Vehicle {

        [SerializeField]
        protected DoorCollection doors;
        
        [SerializeField]
        GearboxController gearboxController;
        
        [SerializeField]
        private SuspensionModifier suspensionModifier;

        [SerializeField]
        private FifthWheel fifthWheel;

        [SerializeField]
        private GearPreselector gearPreselector;

        /* Variables Ixnofen Motrics*/
        private float maxSpeedInKmPerHour;
        /* Distance in meters */
        private float theoricalBrakingDistanceInMeters;

        private SensorController sensorController;
        private AidsController aids;
        private FuelTank fuelTank;
        private SpeedControlDevice speedControl;
        private RabbitTurtleControl rabbitTurtleControl;
        private IgnitionController ignitionController;
        private SnowPlow snowPlowController;
        private WheelLoader wheelLoaderController;
        private Dumper dumperController;
        private ExcavatorBackhoe excavatorController;
        private BackhoeLoader backhoeLoaderController;
        private Engine engine;
        private TransferController transferController;
        private IStabilizers stabilizersController;
        private RetarderController retarderController;
        private IBreakdownController breakDownController;
        private BrakeAssistantDevice brakeAssistant;

        /// <summary>
        /// Filled by Zenject; it must be set before physics initialisation, where it is handed
        /// directly to the gearbox.
        /// </summary>
        [Inject]
        private ICoroutineService coroutineService;
        private VPVehicleController vehicleController;
        
        public override float TheoricalBrakingDistanceInMeters() {
            // Recalculated on every call from vehicleController, which only exists once physics
            // initialisation has run.
            this.theoricalBrakingDistanceInMeters = Utils.TheoricalBrakingDistanceInMeters(vehicleController);
            return this.theoricalBrakingDistanceInMeters;
        }

        public override float MaxSpeedInKilometersPerHour() {
            return this.maxSpeedInKmPerHour;
        }

        protected override void InitComponentsWithoutDependencies() {
            base.InitComponentsWithoutDependencies();
            // The serialized fifth wheel is registered as it is, while the fork is looked up among
            // the children, inactive ones included.
            AddInteriorComponent(typeof(IFifthWheel), fifthWheel);
            var fork = GetComponentInChildren<Fork>(includeInactive: true);
            AddInteriorComponent(typeof(IFork), fork);
        }

        /*
         * Método que se encarga de inicializar las dependencias que requieren de componentes de la libería VehiclePhysics.
         */
        protected override void InitVehiclePhysicsDependencyComponents()
        {
            base.InitVehiclePhysicsDependencyComponents();            

            // Throws InvalidCastException if the physics base is another controller type.
            vehicleController = (VPVehicleController)this.vehicleBase;

            // Cached once, so later controller changes do not update MaxSpeedInKilometersPerHour.
            this.maxSpeedInKmPerHour = Utils.MaxSpeedInKmPerHour(vehicleController);
            
            /* Inyección de la librería VehiclePhysics */
            InjectVehiclePhysics(this.gearboxController);
            
            /* Inyección del componente relacionado con la gestión de la caja de cambios */
            AddInteriorComponent(typeof(IGearbox), gearboxController);
            AddToInternalDependencies(gearboxController);
            // Receives the Zenject-injected coroutine service directly rather than through the
            // interior-component injection above.
            this.gearboxController.ResolveDependencies(this.coroutineService);
            // The preselector is injected before it is registered, and Update later calls it every
            // frame.
            InjectVehiclePhysics(this.gearPreselector);
            AddInteriorComponent(typeof(IGearPreselector), this.gearPreselector);

            this.engine = new Engine();
            AddInteriorComponent(typeof(IEngine), this.engine);
            AddToInternalDependencies(this.engine);
            InjectVehiclePhysics(this.engine);

            // Uses Unity's bool conversion of the component, which is true only when a Chains
            // component sits on this same object, not on a child; in that case
            // PickupAidsController becomes the IAids and the aids field stays null.
            if (GetComponent<Chains>())
            {
                var pickupAids = new PickupAidsController();
                AddInteriorComponent(typeof(IAids), pickupAids);
                InjectVehiclePhysics(pickupAids);
            }
            else
            {
                this.aids = new AidsController();
                AddInteriorComponent(typeof(IAids), this.aids);
                InjectVehiclePhysics(this.aids);
            }

            // Each of these devices is fetched from the children, inactive ones included, and the
            // lookup result is registered and injected as returned.
            this.speedControl = GetComponentInChildren<SpeedControlDevice>(includeInactive: true);
            AddInteriorComponent(typeof(ISpeedControlDevice), this.speedControl);
            InjectVehiclePhysics(this.speedControl, true);

            this.rabbitTurtleControl = GetComponentInChildren<RabbitTurtleControl>(includeInactive: true);
            AddInteriorComponent(typeof(IRabbitTurtleControl), this.rabbitTurtleControl);
            InjectVehiclePhysics(this.rabbitTurtleControl, true);

            this.snowPlowController = GetComponentInChildren<SnowPlow>(includeInactive: true);
            AddInteriorComponent(typeof(ISnowPlow), this.snowPlowController);
            InjectVehiclePhysics(this.snowPlowController, true);

            // Must be a BaseBreakdownController, or the cast before Init fails; a missing
            // controller fails there too.
            this.breakDownController = GetComponentInChildren<IBreakdownController>(includeInactive: true);
            AddInteriorComponent(typeof(IBreakdownController), this.breakDownController);
            ((BaseBreakdownController)this.breakDownController).Init();

            var inclinometerController = GetComponentInChildren<InclinometerController>(includeInactive:true);
            AddInteriorComponent(typeof(IInclinometer), inclinometerController);
            InjectVehiclePhysics(inclinometerController, true);
        }

        /*
         * Método que se encarga de incializar las dependencias del vehículo.
         */
        protected override void InitVehicleDependencyComponents()
        {
            base.InitVehicleDependencyComponents();
            
            // The suspension is tied to this vehicle's own cargo only when a cargo manager exists,
            // and SetVehicleBehind can later retune it.
            if (this.cargoManager != null)
            {
                this.suspensionModifier.Setup(this.VehicleBase, this.cargoManager);
            }

            // Unlike the multi-blockable controller of the other vehicles, this IgnitionController
            // is added to the internal dependencies and registered only as IIgnitionController.
            this.ignitionController = new IgnitionController();
            AddInteriorComponent(typeof(IIgnitionController), this.ignitionController);
            AddToInternalDependencies(this.ignitionController);
            InjectVehicle(this.ignitionController);

            this.fuelTank = GetComponentInChildren<FuelTank>(includeInactive: true);
            AddInteriorComponent(typeof(IFuelTank), this.fuelTank);
            InjectVehicle(this.fuelTank);

            /* Inyección del componente relacionado con la gestión de la cargadora de ruedas */
            this.wheelLoaderController = WheelLoader.CreateIfWheelLoader(this);
            // Each CreateIf factory decides from this vehicle whether the equipment applies, and
            // its result is registered as returned; none of the five factory results here is
            // injected.
            AddInteriorComponent(typeof(IWheelLoader), this.wheelLoaderController);
            
            /* Inyección del componente relacionado con la gestión del basculante */
            this.dumperController = Dumper.CreateIfDumper(this);
            AddInteriorComponent(typeof(IDumper), this.dumperController);

            /* Inyección del componente relacionado con la gestión de la retroexcavadora hidráulica */
            this.backhoeLoaderController = BackhoeLoader.CreateIfBackhoeLoader(this);
            AddInteriorComponent(typeof(IBackhoeLoader), this.backhoeLoaderController);

            /* Inyección del componente relacionado con la gestión de la recogida */
            this.transferController = TransferController.CreateIfPickup(this);
            AddInteriorComponent(typeof(ITransfer), this.transferController);

            /* Inyección del componente relacionado con la gestión de los estabilizadores */
            this.stabilizersController = Stabilizers.CreateIfVehicleHasStabilizers(this);
            AddInteriorComponent(typeof(IStabilizers), this.stabilizersController);

            /* Inyección del componente relacionado con la gestión de la lectura de sensores */
            this.sensorController = GetComponentInChildren<SensorController>(includeInactive: true);
            AddInteriorComponent(typeof(ISensorController), this.sensorController);
            InjectVehicle(this.sensorController);

            /* Inyección del componente relacionado con la gestión de la rampa */
            var rampControl = GetComponentInChildren<RampControl>(includeInactive: true);
            AddInteriorComponent(typeof(IRampControl), rampControl);
            InjectVehicle(rampControl, true);

            /* Inyección del componente relacionado con la gestión del retardador */
            this.retarderController = GetComponentInChildren<RetarderController>(includeInactive: true);
            // Unlike the other lookups in this method, the retarder is registered and injected
            // only when one is found.
            if (ObjectUtil.IsNotNull(this.retarderController))
            {
                AddInteriorComponent(typeof(IRetarderController), this.retarderController);
                InjectVehicle(this.retarderController);
            }

            /* Inyección del componente que engloba la gestión de las puertas del vehículo */
            AddInteriorComponent(typeof(IDoorCollection), this.doors);
            InjectVehicle(this.doors);

            var offroad = GetComponentInChildren<OffroadController>(includeInactive: true);
            AddInteriorComponent(typeof(IOffroad), offroad);
            InjectVehicle(offroad, true);

            this.brakeAssistant = GetComponentInChildren<BrakeAssistantDevice>(includeInactive: true);
            AddInteriorComponent(typeof(IBrakeAssistantDevice), this.brakeAssistant);
            InjectVehicle(this.brakeAssistant, true);
        }

        public override void SetVehicleBehind(Vehicle v)
        {
            base.SetVehicleBehind(v);
            // v must not be null, and a trailing vehicle without ICargo leaves the suspension as
            // it was.
            ICargo cargo = v.GetInteriorComponent<ICargo>();
            if (cargo != null)
            {
                this.suspensionModifier.Setup(this.vehicleBase, cargo);
            }
        }

        private void Update()
        {
            // The preselector and engine steps are skipped while null, and the preselector runs
            // before the engine within a frame.
            this.gearPreselector?.Update();
            SleepWheelPatch();
            this.engine?.Update();
        }

        /// <summary>
        /// Chooses the physics sleep criteria each frame from four values read from
        /// VehicleBase.data.
        /// </summary>
        private void SleepWheelPatch()
        {
            //Quick fix to avoid deactivating the SpeedControl button if the handbrake is used while SpeedControl is activated.
            if (this.VehicleBase == null)
                return;

            int softBrakeToggle = this.VehicleBase.data.Get(1, 3);
            // Raw integers are scaled by 1/10000, so a raw brake value of 1500 gives 0.15, which
            // is above the 0.1 threshold.
            float brake = this.VehicleBase.data.Get(0, 1) / 10000.0f;
            int speedControlToggle = this.VehicleBase.data.Get(1, 12);
            float throttle = this.VehicleBase.data.Get(0, 4) / 10000.0f;
            // Relaxed only when the soft-brake toggle is on, brake exceeds 0.1, speed control is
            // on and throttle is below 0.9; for example, both toggles at 1, raw brake 2000 (0.2)
            // and raw throttle 0 give Relaxed, while raw throttle 9500 (0.95) gives Strict.
            if (softBrakeToggle != 0 && brake > 0.1f && speedControlToggle != 0 && throttle < 0.9)
            {
                this.VehicleBase.vehicleSleepCriteria = VehicleBase.VehicleSleepCriteria.Relaxed;
            }
            else
            {
                // Any other combination, including all inputs at zero, sets Strict again each
                // frame, so Relaxed lasts only while the condition holds.
                this.VehicleBase.vehicleSleepCriteria = VehicleBase.VehicleSleepCriteria.Strict;
            }
        }
    }

}
