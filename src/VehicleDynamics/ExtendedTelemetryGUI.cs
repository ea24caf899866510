/*
 * Draws a scrollable on-screen text panel of live vehicle telemetry. Start finds the vehicle and
 * fetches its optional interior components once, then turns off the VPTelemetry hot key and syncs
 * that panel's visibility. While showData is set, each OnGUI call clears the shared text buffer
 * and lets the section methods each append one block in a fixed order. It then sizes the box from
 * the resulting line count and draws it. A section is skipped when its show flag is off or its
 * component is missing. The info field only holds the row currently being formatted.
 */
using System.Linq;
using UnityEngine;

namespace VehicleDynamics
{
    public class ExtendedTelemetryGUI : MonoBehaviour
    {
        #region Instance queries
        /// <summary>
        /// All of these are assigned only once, from Start through GetVehicles and GetComponents,
        /// so components added to the vehicle later never appear.
        /// </summary>
        private IVehicle                                                vehicle;
        private Trailer                                                 trailer;
        private Sensor.ISensorController sensorController;
        private IFuelTank                                               fuelTank;
        private IEngine                                                 engine;
        private IGearPreselector                                        preselectorQuery;
        private ISpeedControlDevice                                     speedControlQuery;
        private IAids                                                   aidsQuery;
        private ICargo                                                  cargoQuery;
        private IDragForce                                              windForce;
        private IVehicleInput                                           inputQuery;
        private IFifthWheel                                             fifthWheelQuery;
        private IWheels                                                 wheels;
        private IIgnitionController                                     ignitionController;
        private IManeuver                                               maneuverController;
        private IMotorcycleLean                                         leanController;
        private ISnowPlow                                               snowPlow;
        private IBulldozer                                              bulldozer;
        private IDoorCollection                                         doorCollection;
        private IInclinometer                                           inclinometer;
        private IVehicleRigidbody                                       vehicleRigidbody;
        private ISteer                                                  steer;
        private ILifter                                                 lifter;
        #endregion

        /// <summary>
        /// Master switch read by OnGUI; set it through ShowData so that VPTelemetry follows.
        /// </summary>
        public bool    showData;
        public bool    showWheels;
        public bool    showVehicle;
        public bool    showSensors;
        public bool    showFuel;
        public bool    showAids;
        public bool    showSpeedControl;
        public bool    showCargo;
        public bool    showInclinometer;
        /// <summary>
        /// These sections start visible, while the flags above start off.
        /// </summary>
        public bool    showWind    = true;
        public bool showIgnition = true;
        public bool showManeuver = true;
        public bool showLean = true;
        /// <summary>
        /// maxHeight is the upper bound in pixels that UpdateRect clamps the panel to; yPos is the
        /// panel's top edge.
        /// </summary>
        public float   maxHeight = 300;
        public float   yPos      = 300;
        /// <summary>
        /// Supplies both the label font and the lineHeight that UpdateRect uses to size the box.
        /// </summary>
        public GUIStyle style    = new GUIStyle();

        /// <summary>
        /// Full panel text, rebuilt from empty on each OnGUI call while the panel is shown.
        /// </summary>
        private string                                                  text;
        private int                                                     numLines;
        private Rect                                                    boxRect;
        private string                                                  info;
        /// <summary>
        /// Kept across calls so the scroll position survives rebuilding the panel.
        /// </summary>
        private Vector2                                                 scroll = Vector2.zero;
        private VehiclePhysics.VPTelemetry basicTelemetry;

        void Start()
        {
            // numLines is still 0 here, so the first box is 0 + 24 + 8 + 40 = 72 px tall;
            // UpdateRect resizes it on the first drawn frame.
            float height = numLines * style.lineHeight + 24 + 8; //headder + scroll margins
            boxRect      = new Rect(8, yPos, 740, height + 40);

            // Inactive children are searched as well, so a disabled VPTelemetry is still found and
            // kept in step.
            basicTelemetry = GetComponentInChildren<VehiclePhysics.VPTelemetry>(includeInactive: true);
            
            // Order matters: GetComponents reads the vehicle that GetVehicles finds and needs it
            // to be non-null.
            GetVehicles();
            GetComponents();
            ShowData(showData);
            // With the hot key off, VPTelemetry's own key no longer toggles it, and only ShowData
            // does.
            if(basicTelemetry != null)
                basicTelemetry.enableHotKey = false;
        }

        /// <summary>
        /// Lets other code toggle the panel; the state is mirrored onto VPTelemetry when one was
        /// found.
        /// </summary>
        public void ShowData(bool show)
        {
            showData = show; 
            if (basicTelemetry != null)
                basicTelemetry.showTelemetry = show;
        }

        private void GetVehicles()
        {
            // Takes the first IVehicle on this object or its children.
            vehicle = GetComponentInChildren<IVehicle>();

            // Non-null only when the vehicle found is a Trailer, which gates GetTrailerInfo.
            trailer = vehicle as Trailer;
        }

        private void GetComponents()
        {
            sensorController   = vehicle.GetInteriorComponent<Sensor.ISensorController>();
            windForce          = vehicle.GetInteriorComponent<IDragForce>();
            cargoQuery         = vehicle.GetInteriorComponent<ICargo>();
            aidsQuery          = vehicle.GetInteriorComponent<IAids>();
            inputQuery         = vehicle.GetInteriorComponent<IVehicleInput>();
            wheels             = vehicle.Wheels;
            fuelTank           = vehicle.GetInteriorComponent<IFuelTank>();
            ignitionController = vehicle.GetInteriorComponent<IIgnitionController>();
            maneuverController = vehicle.GetInteriorComponent<IManeuver>();
            leanController     = vehicle.GetInteriorComponent<IMotorcycleLean>();
            fifthWheelQuery    = vehicle.GetInteriorComponent<IFifthWheel>();
            preselectorQuery   = vehicle.GetInteriorComponent<IGearPreselector>();
            speedControlQuery  = vehicle.GetInteriorComponent<ISpeedControlDevice>();
            snowPlow           = vehicle.GetInteriorComponent<ISnowPlow>();
            doorCollection     = vehicle.GetInteriorComponent<IDoorCollection>();
            inclinometer       = vehicle.GetInteriorComponent<IInclinometer>();
            engine             = vehicle.GetInteriorComponent<IEngine>();
            bulldozer          = vehicle.GetInteriorComponent<IBulldozer>();
            vehicleRigidbody   = vehicle.GetInteriorComponent<IVehicleRigidbody>();
            steer = vehicle.GetInteriorComponent<ISteer>();
            lifter = vehicle.GetInteriorComponent<ILifter>();
        }

        /// <summary>
        /// The call order here is the top-to-bottom order of the sections on screen.
        /// </summary>
        private void GetInfo()
        {
            text = string.Empty;
            GetWheelsInfo();
            GetVehicleInfo();
            GetDoorsInfo();
            GetEngineInfo();
            GetIgnitionInfo();
            GetLeanInfo();
            GetFuelInfo();
            GetSpeedControlInfo();
            GetAidsInfo();
            GetCargoInfo();
            GetWindInfo();
            GetBulldozerInfo();
            GetSnowPlowInfo();
            GetManeuverInfo();
            GetSensorsInfo();
            GetInclinometerInfo();
            GetRigidbodyInfo();
            GetSteerInfo();
            GetLifterInfo();
        }

        private void GetWheelsInfo()
        {
            if(!showWheels) return;

            text += "-- Wheels data --\n"; 

            // The first pass prints one fixed-width table row per wheel under the header, and the
            // second pass lists velocities, with a blank line between them.
            text += GetWheelTitle();

            foreach(Components.IWheelState wheelState in wheels.WheelStates())
                text += GetWheelStateInfo(wheelState);
			
            text += "\n"; 

            foreach(Components.IWheelState wheelState in wheels.WheelStates())
				text += string.Format("{0} Angular Velocity: {1}, Linear Velocity: {2:F3}\n",
                wheelState.wheelColName, wheelState.angularVelocity, wheelState.wheelVelocity);

            text += "\n"; 
        }

        private string GetWheelTitle()
        {
            // Each column is left-aligned and padded to 16 characters, the same widths
            // GetWheelStateInfo uses.
            return string.Format("{0,-16}{1,-16}{2,-16}{3,-16}{4,-16}\n", 
                "Name", "Ground Material", "Grip", "Drag", "Ground Rumble");
        }

        private string GetWheelStateInfo(Components.IWheelState wheelState)
        {
            string name = wheelState.wheelColName;
            VehiclePhysics.GroundMaterial groundMaterial = wheelState.groundMaterial; 
            // Missing data falls back to "?" for the material, grip 1, drag 0 and rumble 0.
            string material = groundMaterial != null && groundMaterial.physicMaterial != null ? groundMaterial.physicMaterial.name : "?";
            float grip = groundMaterial != null ? groundMaterial.grip : 1;
            float drag = groundMaterial != null ? groundMaterial.drag : 0;
            // The Ground Rumble column shows ExtendedGroundMaterial.rough; customData is cast
            // directly, so any customData set here has to be that type.
            float groundRumble = (groundMaterial != null && groundMaterial.customData != null) ?
             ((ExtendedGroundMaterial)groundMaterial.customData).rough : 0;

            return string.Format("{0,-16}{1,-16}{2,-16:F2}{3,-16:F2}{4,-16}\n",
            name, material, grip, drag, groundRumble);
        }

        #region Vehicle
        private void GetVehicleInfo()
        {
            if(!showVehicle) return;

            text += "-- Vehicle Info --\n";
            
            // Widths such as -10 and -5 are minimums, so a longer label like this one just pushes
            // its value to the right.
            info =  string.Format("| {0,-10}{1,-5} | {2,-10}{3,-5:f2} |\n"
                , "Sleep Criteria: ", vehicle.Wheels.GetSleepCriteria()
                , "Wheel Sleep Velocity: ", vehicle.Wheels.GetWheelSleepVelocity());
            text += info;
            text += "\n";

            // Truck and trailer rows are printed inside the vehicle section, and both methods
            // check showVehicle again themselves.
            GetTruckInfo();
            GetTrailerInfo();
        }

        private void GetEngineInfo()
        {
            // The engine, doors, rigidbody, bulldozer, snow plow, steer and lifter sections have
            // no show flag; they appear whenever their component exists.
            if (engine == null) return;

            text += "-- Engine Info --\n";

            info = string.Format("| {0, -10}{1, -5}\n"
                , "Is Working:", engine.IsWorking());
            text += info;
            text += "\n";
        }

        private void GetRigidbodyInfo()
        {
            if(vehicleRigidbody == null) return;

            text += "-- Rigidbody --\n";
            info = string.Format("| {0, -10}{1, -5:F2} |{2, -10}{3, -5} | {4, -10}{5, -5}\n"
                , "Mass:", vehicleRigidbody.Mass, "Inertia Tensor:", vehicleRigidbody.IntertiaTensor, "Inertia Tensor Rotation:", vehicleRigidbody.InertiaTensorRotation);
            text += info;
            text += "\n";
        }

        private void GetIgnitionInfo()
        {
            if(!showIgnition || ignitionController == null) return;

            text += "-- Ignition Info --\n";
            info = string.Format("| {0,-10}{1,-5} | {2,-10}{3,-5} | {4,-10}{5,-5}\n"
                , "Key:", ignitionController.KeyStatus, "Status:", ignitionController.Status, "Blocked:", ignitionController.IsBlocked);
            text += info;
            text += "\n";
        }

        private void GetDoorsInfo()
        {
            if(doorCollection == null) return;

            text += "-- Doors Info --\n";
            info = string.Format("| {0,-10}{1,-5}\n", "Doors Open:", DoorsInfo(doorCollection));
            text += info;
        }

        private void GetTruckInfo()
        {
            // Both the fifth-wheel and the gear-preselector query are needed, and missing either
            // one hides the whole truck block.
            if(!showVehicle || fifthWheelQuery == null || preselectorQuery == null) return;

            text += "-- Truck Info --\n";

            info = string.Format("| {0,-10}{1,-5}\n", "Fifh Wheel Coupled:", fifthWheelQuery.IsCoupled);
            text += info;

            info = string.Format("{0,-16}{1,-16}{2,-16}{3,-16}\n",
            "Has Preselected Gear:", preselectorQuery.HasPreselectedGear,
            "Preselected:", preselectorQuery.PreselectedGear);
            text += info;
            text += "\n";
        }

        private void GetTrailerInfo()
        {
            if(!showVehicle || trailer == null) return;

            text += "-- Trailer --\n";

            // The trailer brake state is read from the vehicle input query.
            info = string.Format("| {0,-10}{1,-5}\n", "Trailer Brake:", inputQuery.IsTrailerBrake());
            text += info;
            text += "\n";
        }
        #endregion

        #region Lean
        private void GetLeanInfo()
        {
            if(!showLean || leanController == null) return;

            text += "-- Lean --\n";

            info = string.Format("| {0,-10}{1,-5:f2} |\n", "Input:", leanController.LeanInput);
            text += info;
            text += "\n";
        }
        #endregion

        #region Fuel
        private void GetFuelInfo()
        {
            if(!showFuel || fuelTank == null) return;

            text += "-- Fuel --\n";

            // The p2 format multiplies by 100, so a FillRate of 0.5 reads as about 50.00 %.
            info = string.Format("| {0,-10}{1,-5:f2} | {2,-10}{3,-5:f2} | {4,-10}{5,-5:p2} | {6,-10}{7,-5:f2}\n"
                , "Capacity (L):", fuelTank.Capacity, "Quantity (L):", fuelTank.Quantity
                , "Fill Level (%):", fuelTank.FillRate, "Range (km):", fuelTank.Range);
            text += info;

            // DeltaConsumption is scaled by 1000 to match the ml label, so 0.002 is shown as 2.00.
            info = string.Format("| {0,-10}{1,-5:f2} | {2,-10}{3,-5:f2} | {4,-10}{5,-5:f2} | {6,-10}{7,-5:f2}\n"
                , "Fuel Rate (g/s):", fuelTank.FuelRate, "Consumption (ml):", 1000 * fuelTank.DeltaConsumption
                , "Consumption (l/100 km):", fuelTank.Consumption, "Mean consumption (l/100 km):", fuelTank.MeanConsumption);
            text += info;

            info = string.Format("| {0,-10}{1,-5:f2} |\n"
                , "Accumulated Consumption (l):", fuelTank.AccumulatedConsumption);
            text += info;

            info = string.Format("| {0,-10}{1,-5:f2} | {2,-10}{3,-5:f2} | {4,-15}{5,-5:f2}\n"
                , "Instantaneous Emissions (g/km): ", fuelTank.EmissionsInGramsPerKm
                , "Mean Emissions (g/km):", fuelTank.MeanEmissionsInGramsPerKm
                , "Accumulated Emissions (Kg):", fuelTank.AccumulateEmissionsCo2InKg);
            text += info;

            text += "\n";
        }
        #endregion

        #region Speed Control
        private void GetSpeedControlInfo()
        {
            if(!showSpeedControl || speedControlQuery == null) return;

            text += "-- Speed Control --\n";      

            info = string.Format("| {0,-10} {1,-5} | {2,-10} {3,-5}\n"
                , "Cruise Control Enabled:", speedControlQuery.IsCruiseControlEnabled, "Speed Limiter Enabled:", speedControlQuery.IsSpeedLimiterEnabled);
            text += info;

            info = string.Format("| {0,-10} {1,-5} | {2,-10} {3,-5}\n"
                , "Mode:", speedControlQuery.CurrentMode, "Status:", speedControlQuery.CurrentStatus);
            text += info;

            info = string.Format("| {0,-10} {1,-5} | {2,-10} {3,-5}\n"
                , "Is Preselected:", speedControlQuery.IsPreselected, "Is Activated:", speedControlQuery.IsActive);
            text += info;

            // Target speed is labelled in km/h, while the limit and cruise speeds are labelled in
            // m/s; all values are printed as given, without conversion.
            info = string.Format("| {0,-10} {1,-5:f2} | {2,-10} {3,-5} | {4,-10}{5,-5:f2}|\n"
                , "Target Speed (Km/h): ", speedControlQuery.TargetSpeedInKmH
                , "Speed Limit (m/s): ", speedControlQuery.SpeedLimit
                , "Cruise Speed (m/s): ", speedControlQuery.CruiseSpeed);
            text += info;

            info = string.Format("| {0,-10} {1,-5} |\n"
                , "Is Triying to Move Faster Than SpeedLimit:",speedControlQuery.IsTriyingMoveFasterThanSpeedLimit);
            text += info;

            text += "\n";
        }
        #endregion

        #region Aids
        private void GetAidsInfo()
        {
            if(!showAids || aidsQuery == null) return;

            text += "-- Aids --\n"; 

            info = string.Format("|{0,-10} {1,-5}\n",
                "Differential Lock:", aidsQuery.IsDifferentialLockActive);
            text += info; 

            // ABS, ESP and ASR each get one row with the same Enabled, Active and Engaged columns.
            info = string.Format("|{0,-10} : {1,-10} {2,-5} | {3,-10} {4,-5} | {5,-10} {6,-5}\n",
            "ABS", "Enabled", aidsQuery.IsAbsEnabled, "Active", aidsQuery.IsAbsActive, "Engaged:", aidsQuery.IsAbsEngaged);
            text += info;
            info = string.Format("|{0,-10} : {1,-10} {2,-5} | {3,-10} {4,-5} | {5,-10} {6,-5}\n",
            "ESP", "Enabled", aidsQuery.IsEspEnabled, "Active", aidsQuery.IsEspActive, "Engaged:", aidsQuery.IsEspEngaged);
            text += info;
            info = string.Format("|{0,-10} : {1,-10} {2,-5} | {3,-10} {4,-5} | {5,-10} {6,-5}\n",
            "ASR", "Enabled", aidsQuery.IsAsrEnabled, "Active", aidsQuery.IsAsrActive, "Engaged:", aidsQuery.IsAsrEngaged);
            text += info;
            text += "\n"; 
        }
        #endregion

        #region Sensors
        private void GetSensorsInfo()
        {
            if(!showSensors || sensorController == null) return;

            text += "-- Sensors --\n";
            // Sensor rows use fixed column widths (25, 16, 22, 5, ...) so labels and values line
            // up across rows.
            info = string.Format("{0,-25}{1,-16}{2,-22:F2}{3,-5}{4,-22}\n",
            "Time:", "Seconds:", sensorController.TimeInSeconds,  "HH:MM:", sensorController.TimeInHhMm);
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22}{3,-5}{4,-22}{5,-8}{6,-22}\n",
            "Acceleration:", "Normalized:", FormatVector3(sensorController.LocalAccelerationNormalized), "Raw:", FormatVector3(sensorController.LocalAcceleration),
            "ForPlatform:", FormatVector3(sensorController.LocalAccelerationForPlatform));
            text += info;

            // P2 renders SlopePercentage as a percentage, e.g. 0.05 becomes 5.00 %.
            info = string.Format("{0,-25}{1,-16}{2,-22}{3,-5}{4,-22}{5,-8}{6,-22:P2}\n",
            "Rotation:", "Normalized:", FormatVector3(sensorController.RotationNormalized), "Raw:", 
            FormatVector3(sensorController.RotationRaw), "Slope:", sensorController.SlopePercentage);
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22:F2}{3,-5}{4,-22:F2}\n",
            "Engine Vibration: ", "Normalized: ", sensorController.EngineVibrationNormalized,
            "Raw: ", sensorController.EngineVibrationRaw);
            text += info;

            info = string.Format("{0,-25}{1,-10}{2,-10:F2}{3,-10}{4,-10:F2}{5,-10}{6,-10:F2}\n",
            "Other Engine Vibrations", "Starting: ", sensorController.EngineStartingVibrationNormalized,
            "Stalling: ", sensorController.EngineStallingVibrationNormalized,
            "Stopping: ", sensorController.EngineStoppingVibrationNormalized);
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22:F2}\n",
            "Ground Vibration: ", "Normalized: ", sensorController.GroundVibrationNormalized);
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22:F2}\n",
            "ABS: ", "Normalized: ", sensorController.AbsVibrationNormalized);
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22:F2}{3,-5}{4,-22:F2}\n",
            "SelfAlignment Torque: ", "Normalized: ", sensorController.SelfAlignmentTorqueNormalized,
            "Raw: ", sensorController.SelfAligmentTorqueRaw);
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22:F2}{3,-5}{4,-22}\n",
            "Suspension: ", "Stability: ", sensorController.SuspensionStability,
            "Is Stable: ", sensorController.IsSuspensionStable);
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22:F2}{3,-5}{4,-22:F2}\n",
            "Temperature: ", "Engine: ", sensorController.EngineTemperature, "Oil: ", sensorController.OilTemperature);
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22:F2}{3,-5}{4,-22:F2}\n",
            "Speed: ", "Instantaneous: ", sensorController.SpeedInKmPerHour,
            "Mean: ", sensorController.MeanSpeedInKmPerHour);
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22}\n",
            "Velocity:", "Raw Local:", FormatVector3(sensorController.LocalVelocityRawInMeterPerSeconds));
            text += info;

            info = string.Format("{0,-25}{1,-16}{2,-22:F3}{3,-5}{4,-22:F2}\n",
            "Odometer: ", "Distance: ", sensorController.DistanceTraveledInKilometers,
            "Recorder: ", sensorController.DistanceRecorder);
            text += info;
            text += "\n";
        }

        #endregion

        #region Wind
        private void GetWindInfo()
        {
            if(!showWind || windForce == null) return;

            text += "-- Wind --\n"; 

            // The four wind rows are collected in info and appended to text in one step.
            info = string.Format("| {0,-25} {1,-10}{2,-5} | {3,-10}{4,-5:F2} | {5,-10}{6,-5}\n"
                , "Velocity", "Main:", windForce.DragMainVelocity, "Gust:", windForce.DragGustModifier, "Total:", windForce.DragFinalVelocity);
            info += string.Format("| {0,-10}{1,-5:F2} |{2,-10}{3,-5} | {4,-10}{5,-5}\n"
                , "Correction Factor:", windForce.CorrectionFactor, "Oclussion:", windForce.HasOcclusion, "Drag:", windForce.DragCoefficient);
            info += string.Format("| {0,-10}{1,-5:F2} | {2,-10}{3,-5} | {4,-10}{5,-5:F2}\n"
                , "Area:", windForce.Area, "Force:", windForce.Force, "Magnitude:", windForce.ForceMagnitude);
            info += string.Format("| {0,-10}{1,-5} | {2,-10}{3,-5}\n"
                , "Local Force:", windForce.LocalForce, "Angle of Attack:",MathUtils.ToNegativeAngle(windForce.AngleOfAttack));
            text += info;
            text += "\n"; 
        }
        #endregion

        #region Cargo
        private void GetCargoInfo()
        {
            if(!showCargo || cargoQuery == null) return;

            text += "-- Cargo --\n";

            // Tare and payload are formatted with f0 before padding, so they show as whole
            // numbers.
            info = string.Format("| {0,-10}{1,-5} |", "Tare:",cargoQuery.Tare.ToString("f0"));
            info += string.Format("| {0,-10}{1,-5} |", "Payload:", cargoQuery.Payload.ToString("f0"));
            info += string.Format("| {0,-10}{1,-5} |", "Load:",cargoQuery.LoadWeight);
            info += string.Format("| {0,-10}{1,-5}| ", "Whole:",cargoQuery.WholeWeight);
            info += "\n";

            info += string.Format("| {0,-10}{1,-5}|\n", "Type:", cargoQuery.Type);
            info += string.Format("| {0,-10}{1,-5} |", "Is Empty:",cargoQuery.IsEmpty());
            info += string.Format("| {0,-10}{1,-5} |", "Is Full:",cargoQuery.IsFull());
            // FillLevel is shown as a percentage through p2.
            info += string.Format("| {0,-10}{1,-5:p2}\n", "Fill Level:",cargoQuery.FillLevel());

            info += string.Format("| {0,-10} {1,-10}{2,-5} | {3,-10}{4,-5} | {5,-14}{6,-5}\n",
            "Load Position:", "Lateral", cargoQuery.LateralPosition, 
            "Vertical", cargoQuery.VerticalPosition, 
            "Longitudinal", cargoQuery.LongitudinalPosition);

            info += string.Format("| {0,-10} {1,-10}|\n", "Viscosity: ", cargoQuery.Viscosity);
            text += info;
            text += "\n";
        }
        #endregion

        #region Specials
        private void GetBulldozerInfo()
        {
            if(bulldozer == null) return;

            text += "-- Bulldozer -- \n"; 

            info = string.Format("|{0,-10}{1, -5:f2} | {2,-10}{3, -5:f2} | {4,-10}{5, -5:f2}\n"
                , "Idle Control:", bulldozer.IdleControlInput
                , "Decelerator Control:", bulldozer.DeceleratorControlInput
                , "Is Conta-rotating:", bulldozer.IsContraRotating);
            text += info;

            text += "\n";
        }

        private void GetSnowPlowInfo()
        {
            if(snowPlow == null) return;

            text += "-- Snow Plow --\n";    

            info = string.Format("| {0,-10}{1,-5:F2}\n", "Force:", snowPlow.Force);
            // Both blades share the row layout built by SnowBladeInfo.
            info += SnowBladeInfo("Left Blade: ", snowPlow.LeftBlade);
            info += SnowBladeInfo("Right Blade: ", snowPlow.RightBlade);
            text += info;
            text += "\n";
        }
        
        private string SnowBladeInfo(string title, IBlade blade)
        {
            // One row per blade: affected height, turn percentage and throwing distance, each with
            // two decimals.
            return string.Format("| {0,-25} {1,-10}{2,-5:F2} | {3,-10}{4,-5:F2} | {5,-10}{6,-5:F2}\n"
                , title, "Affected Height: ", blade.AffectedHeight
                , "Turn Percentage: ", blade.TurnPercentage
                , "Throwing Distance:", blade.ThrowingDistance);
        }
        #endregion

        #region Maneuver 
        private void GetManeuverInfo()
        {
            if(!showManeuver || maneuverController == null) return;

            text += "-- Maneuver --\n";

            info = string.Format("| {0,-10}{1,-5:F2} |{2,-10}{3,-5:F2} | {4,-10}{5,-5}\n"
                , "Input:", maneuverController.Input, "Raw Force:", maneuverController.RawForce, "Result:", maneuverController.ResultForce);
            text += info;
            text += "\n";
        }
        #endregion

        #region Peripherals
        private void GetInclinometerInfo()
        {
            if(!showInclinometer || inclinometer == null) return;

            text += "-- Pickup 4x4 --\n";

            info = string.Format("{0,-10}{1,-5:F2} |{2,-10}{3,-5:F2}\n",
            "Rolling: ", inclinometer.Rolling, "Pitching: ", inclinometer.Pitching);
            text += info;
            text += "\n";
        }
        #endregion

        /// <summary>
        /// Unity can call OnGUI several times per frame for layout and repaint events, and the text
        /// is rebuilt on every call while shown.
        /// </summary>
        void OnGUI()
        {
            if(showData)
            {
                GetInfo();
                UpdateRect();
                
                // BeginArea and EndArea, like BeginScrollView and EndScrollView, must stay paired,
                // or the GUI layout stack breaks.
                GUILayout.BeginArea(boxRect, "Vehicle Dynamics",GUI.skin.GetStyle("Box"));
                // Leaves room so the label starts below the box title.
                GUILayout.Space(20);

                // The returned position is stored back so the user's scrolling persists.
                scroll = GUILayout.BeginScrollView(scroll);
                GUILayout.Label(text, style);
                GUILayout.EndScrollView();

                GUILayout.EndArea();
            }
        }

        private void UpdateRect()
        {
            // Line count is newlines plus one; e.g. 30 newlines with a lineHeight of 15 give 31*15
            // + 32 = 497, plus 40 is 537, which is clamped to the default maxHeight of 300.
            numLines     = text.Count(c => c == '\n') + 1;
            float height = numLines * style.lineHeight + 24 + 8; //headder + scroll margins

            boxRect.height = Mathf.Min(height + 40, maxHeight);
            // yPos is applied again every frame, so changing it at runtime moves the panel at
            // once.
            boxRect.y      = yPos;
        }

        private string FormatVector3(Vector3 vector3)
        {
            // Each component is padded to width 5 with two decimals: (1.234, -0.5, 0) becomes "(
            // 1.23, -0.50,  0.00)".
            return string.Format("({0,5:f2}, {1,5:f2}, {2,5:f2})",vector3.x, vector3.y, vector3.z);
        }

        private string DoorsInfo(IDoorCollection doorsQuery)
        {
            string doorsInfo = string.Empty; 
            // One True or False per door in DoorsState order, each followed by a space, e.g. "True
            // False ".
            foreach(bool active in doorsQuery.DoorsState)
                doorsInfo += active.ToString() + " ";
            return doorsInfo;
        }

        /// <summary>
        /// The steer and lifter sections print the component's own ToString between blank lines.
        /// </summary>
        private void GetSteerInfo()
        {
            if(steer == null) return;

            text += "\n";
            text += steer.ToString();
            text += "\n";
        }

        private void GetLifterInfo()
        {
            if(lifter == null) return;

            text += "\n";
            text += lifter.ToString();
            text += "\n";
        }
    }
}
