/*
 * Turns the exercise's string parameters into the vehicle choice and the per-vehicle creation
 * settings that the vehicle factory services read. Once the parameters are validated,
 * initialization copies them and lets instructor mode overwrite the transmission and vehicle type.
 * It then runs a fixed parse pipeline that picks the database vehicle and builds one
 * ParsedSettings for the motor vehicle and one per trailer. Each later step parses one menu value
 * and writes it into every ParsedSettings, so all parts of the vehicle share the same skin,
 * gearbox, cargo, aids and embedded systems. Menu strings map to values through parallel arrays
 * matched by index, and the public methods run that mapping backwards to turn cargo values into
 * menu strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.SimulatorModes;


using static VehicleMeshDescriptor;
using VehiclePhysics;
using VehicleDynamics;

namespace VehicleFactory
{
    public partial class VehicleConfigurationParserService : AbstractService, IVehicleConfigurationParserService
    {
        /// <summary>
        /// ParseGearboxType compares TRANSMISSION_TYPE with these two constants exactly
        /// (case-sensitive); any other value falls back to automatic.
        /// </summary>
        private const string AUTOMATIC_TRANSMISSION = "AUTOMATIC";
        private const string MANUAL_TRANSMISSION = "MANUAL";

        /// <summary>
        /// ParseBool recognises exactly these two strings; any other value gives the caller's
        /// default.
        /// </summary>
        private const string ACTIVATE = "ACTIVATE";
        private const string DEACTIVATE = "DEACTIVATE";

        private Dictionary<string, string> parameters;

        /// <summary>
        /// Holds the motor vehicle's settings first, then each trailer's. The same objects are also
        /// held by MotorVehicleParsedSettings and TrailersCreationSettings, so values written
        /// through this list reach both.
        /// </summary>
        private List<ParsedSettings> creationSettings;

        private Gearbox.Type gearboxType;
        private VehicleMeshDescriptor.Skin.Id skin;
        private TellaDor.Services.IContextService context;
        private TellaDor.SimulatorModes.ISimulatorModes simMode;
        private TellaDor.Configuration.IConfiguration configuration;
        private IVehicleDatabaseService vehicleDb;

        public ParsedSettings MotorVehicleParsedSettings { get; private set; }
        public List<ParsedSettings> TrailersCreationSettings { get; private set; }

        public VehicleDatabase.UserVehicleHelper UserVehicle { get; private set; }
        /// <summary>
        /// Reads UserVehicle, so it works only after parsing has set UserVehicle; before that,
        /// accessing it throws NullReferenceException.
        /// </summary>
        public int TrailerCount { get { return UserVehicle.Trailers.Count; } }

        private float loadPercentage;
        public string WindIntesity { get; private set; }
        public string WindDirection { get; private set; }
        public string WindSpace { get; private set; }

        /// <summary>
        /// Index i of each menu array maps to loadPositions[i]. For example, LEFT in
        /// menuLateralLoad is index 2 and becomes Cargo.LoadPosition.Inferior, BACK becomes
        /// Inferior, and FRONT becomes Superior.
        /// </summary>
        readonly string[] menuLongitudinalLoad =
                {"FRONT", "MIDDLE", "BACK"};
        readonly string[] menuLateralLoad =
                {"RIGHT", "MIDDLE", "LEFT"};
        readonly string[] menuVerticalLoad =
                {"TOP", "UNIFORM", "BOTTOM"};

        readonly Cargo.LoadPosition[] loadPositions =
            {Cargo.LoadPosition.Superior, Cargo.LoadPosition.Middle, Cargo.LoadPosition.Inferior};

        /// <summary>
        /// Parallel to viscosities by index: LOW, MEDIUM and HIGH map to Low, Medium and High.
        /// </summary>
        readonly string[] menuViscosity = { "LOW", "MEDIUM", "HIGH" };

        readonly Cargo.ViscosityMode[] viscosities =
            { Cargo.ViscosityMode.Low, Cargo.ViscosityMode.Medium, Cargo.ViscosityMode.High };

        /// <summary>
        /// The wind arrays are matched by ParseKey, which returns the menu string itself rather
        /// than a mapped value.
        /// </summary>
        readonly string[] menuWindIntensity = { "NONE", "LOW", "MODERATE", "HIGH" };
        readonly string[] menuWindDirection = { "NORTH", "EAST", "WEST", "SOUTH" };
        readonly string[] menuWindSpace = { "WORLD", "SELF" };

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        public VehicleConfigurationParserService(IContextService context, TellaDor.Configuration.IConfiguration configuration,
                                                 ISimulatorModes simMode, IVehicleDatabaseService db,
                                                 ServiceHelper serviceHelper) :
            base(serviceHelper)
        {
            this.simMode = simMode;
            this.context = context;
            this.configuration = configuration;
            this.vehicleDb = db;
        }

        #region IService methods

        public void FinalizeInScene()
        {
            // Assumes LoadParameters has run; before that both lists are null and Clear throws
            // NullReferenceException.
            creationSettings.Clear();
            TrailersCreationSettings.Clear();
            creationSettings = null;
            TrailersCreationSettings = null;
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, ExceptionLayer.SERVICE, ExceptionCode.INSTANCE_TWICE,
                        string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            // Parameters are parsed now if they are already validated; otherwise parsing waits for
            // the context's validation event.
            if (context.ExerciseParametersAreValid())
            {
                LoadParameters();
            }
            else
            {
                context.OnExerciseParametersValidated += OnLoadParametersValidated;
            }
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }

        #endregion

        #region Load

        private void OnLoadParametersValidated()
        {
            // Unsubscribing first limits the handler to one run per subscription.
            context.OnExerciseParametersValidated -= OnLoadParametersValidated;
            LoadParameters();
        }

        private void LoadParameters()
        {
            // A fresh dictionary is built from the context's parameters, so the instructor
            // overrides below change only this copy. Dictionary.Add throws if a key repeats.
            parameters = new Dictionary<string, string>();
            for (int i = 0; i < context.OriginalExerciseParameteres.Count; ++i)
            {
                parameters.Add(context.OriginalExerciseParameteres.ElementAt(i).Key,
                    context.OriginalExerciseParameteres.ElementAt(i).Value);
            }

            // Overrides must come before Parse so the pipeline sees the instructor's values.
            CheckIfPiAndOverrideParametersIfNecessary();

            Parse();

            // IsServiceReady is set before OnServiceReady is raised, so handlers see the service
            // as ready.
            IsServiceReady = true;
            NotifyReady();
        }

        private void CheckIfPiAndOverrideParametersIfNecessary()
        {
            if (simMode.IsInstructorMode())
            {
                // Enum.GetName gives the member name of the instructor's transmission, which
                // ParseGearboxType later compares with MANUAL and AUTOMATIC.
                parameters["TRANSMISSION_TYPE"] =
                    Enum.GetName(typeof(TransmissionType), this.configuration.ConfigurationInstructor
                        .ProductInstVehicleTransmission);

                string vehicleType;
                try
                {
                    vehicleType = configuration.ConfigurationInstructor.ProductInstructorVehicle;
                }
                catch (TellaDor.Exceptions.JALTALORException)
                {
                    // If reading the instructor vehicle throws a JALTALORException, "MICROBUS" is
                    // used instead.
                    vehicleType = "MICROBUS";
                }
                // A null or empty instructor vehicle becomes ERROR, which ParseVehicleType then
                // looks up like any other menu key.
                parameters["VEHICLE_TYPE"] = string.IsNullOrEmpty(vehicleType) ? "ERROR" : vehicleType;
            }
        }

        #endregion

        #region Parse Pipeline

        private void Parse()
        {
            // GetVehicleType must run first, because it creates the ParsedSettings objects that
            // every later step writes into.
            GetVehicleType();
            GetSkin();
            GetGearboxType();
            GetCargoSettings();
            GetLoadPercentage();
            GetAids();
            GetEmbeddedSystems();
            GetWindSettings();
        }

        private void GetVehicleType()
        {
            UserVehicle = ParseVehicleType();
            // Rebuilt on each parse. The motor entry is added first, then each trailer's entry
            // goes into both lists in the order of UserVehicle.Trailers; the factory services rely
            // on this order to pair trailers by index.
            creationSettings = new List<ParsedSettings>();
            MotorVehicleParsedSettings = new ParsedSettings()
            {
                id = UserVehicle.MotorVehicle.Id
            };
            creationSettings.Add(MotorVehicleParsedSettings);
            TrailersCreationSettings = new List<ParsedSettings>();

            foreach (var trailer in UserVehicle.Trailers)
            {
                ParsedSettings temp = new ParsedSettings()
                {
                    id = trailer.Id
                };
                creationSettings.Add(temp);
                TrailersCreationSettings.Add(temp);
            }
        }

        private VehicleDatabase.UserVehicleHelper ParseVehicleType()
        {
            string menuKey = string.Empty;
            VehicleDatabase.UserVehicleHelper vehicleModel = null;
            if (parameters.TryGetValue("VEHICLE_TYPE", out menuKey))
            {
                vehicleModel = vehicleDb.GetByMenuKey(menuKey);
            }

            // A missing VEHICLE_TYPE, or a menu key the database resolves to null, gives the
            // vehicle with id 0.
            return vehicleModel ?? vehicleDb.GetById(0);
        }

        private void GetSkin()
        {
            skin = ParseSkin();
            this.creationSettings.ForEach(data => data.skin = skin);
        }

        private VehicleMeshDescriptor.Skin.Id ParseSkin()
        {
            string chargeType = string.Empty;
            if (parameters.TryGetValue("CHARGE_TYPE", out chargeType))
            {
                // Matches are exact and case-sensitive. DANGEROUS_LIQUID, DIVISIBLE_SOLID,
                // INDIVISIBLE_SOLID and LIVING_SOLID select their own skins; LIQUID, PASSENGERS,
                // GRAIN, any other value and a missing key all give Default.
                if (string.Equals(chargeType, "LIQUID"))
                    return VehicleMeshDescriptor.Skin.Id.Default;
                else if (string.Equals(chargeType, "DANGEROUS_LIQUID"))
                    return VehicleMeshDescriptor.Skin.Id.Dangerous;
                else if (string.Equals(chargeType, "DIVISIBLE_SOLID"))
                    return VehicleMeshDescriptor.Skin.Id.Divisible;
                else if (string.Equals(chargeType, "INDIVISIBLE_SOLID"))
                    return VehicleMeshDescriptor.Skin.Id.Indivisible;
                else if (string.Equals(chargeType, "LIVING_SOLID"))
                    return VehicleMeshDescriptor.Skin.Id.Living;
                else if (string.Equals(chargeType, "PASSENGERS"))
                    return VehicleMeshDescriptor.Skin.Id.Default;
                else if (string.Equals(chargeType, "GRAIN"))
                    return VehicleMeshDescriptor.Skin.Id.Default;
                else
                    return VehicleMeshDescriptor.Skin.Id.Default;
            }
            return VehicleMeshDescriptor.Skin.Id.Default;
        }

        private void GetGearboxType()
        {
            gearboxType = ParseGearboxType();
            this.creationSettings.ForEach(v => v.gearboxType = gearboxType);
        }

        private Gearbox.Type ParseGearboxType()
        {
            // A missing key or any value other than MANUAL or AUTOMATIC yields Automatic.
            if (parameters != null)
            {
                string gearboxType = string.Empty;

                if (parameters.TryGetValue("TRANSMISSION_TYPE", out gearboxType))
                {
                    if (gearboxType == MANUAL_TRANSMISSION)
                        return Gearbox.Type.Manual;
                    else if (gearboxType == AUTOMATIC_TRANSMISSION)
                        return Gearbox.Type.Automatic;
                }
            }
            return Gearbox.Type.Automatic;
        }

        private void GetCargoSettings()
        {
            Cargo.LoadPosition lateral = ParseLoadPosition("LAT_POSITION_CHARGE", menuLateralLoad);
            // Vertical position defaults to Inferior when the key is absent or unmatched, while
            // lateral and longitudinal positions default to Middle.
            Cargo.LoadPosition vertical = ParseLoadPosition("VERT_POSITION_CHARGE", menuVerticalLoad, Cargo.LoadPosition.Inferior);
            Cargo.LoadPosition longitudinal = ParseLoadPosition("POSITION_CHARGE", menuLongitudinalLoad);
            Cargo.ViscosityMode viscosity = ParseViscosity();

            foreach (var creationSetting in this.creationSettings)
            {
                creationSetting.lateralLoadPosition = lateral;
                creationSetting.verticalLoadPosition = vertical;
                creationSetting.longitudinalLoadPosition = longitudinal;
                creationSetting.viscosity = viscosity;
            }
        }

        private Cargo.LoadPosition ParseLoadPosition(string menuKey, string[] options, Cargo.LoadPosition posDefault = Cargo.LoadPosition.Middle)
        {
            return ParseKeyInArrayAndReturnIndexInOtherArray(menuKey, options, loadPositions, posDefault);
        }

        private Cargo.ViscosityMode ParseViscosity()
        {
            return ParseKeyInArrayAndReturnIndexInOtherArray("CHARGE_VISCOSITY", menuViscosity, viscosities, Cargo.ViscosityMode.Low);
        }

       /// <summary>
       /// Scans options for an exact match of the parameter and returns equivalent at the same
       /// index. For example, CHARGE_VISCOSITY = HIGH is index 2 and yields
       /// Cargo.ViscosityMode.High; a missing key or an unlisted string yields defaultValue.
       /// equivalent must be at least as long as options.
       /// </summary>
       private T ParseKeyInArrayAndReturnIndexInOtherArray<T>(string menuKey, string[] options, IList<T> equivalent, T defaultValue)
        {
            if (parameters != null)
            {
                string temp = string.Empty;
                if (parameters.TryGetValue(menuKey, out temp))
                {
                    for (int i = 0; i < options.Length; ++i)
                    {
                        if (temp == options[i])
                            return equivalent[i];
                    }
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// The reverse of ParseKeyInArrayAndReturnIndexInOtherArray: finds the value in equivalent
        /// and returns the option at the same index, or defaultValue when it is not there.
        /// </summary>
        private string ParseKeyInArrayAndReturnLoadPositionValueInString<T>(T currentValue, string[] options, IList<T> equivalent, string defaultValue)
        {
            int index = equivalent.IndexOf(currentValue);
            // The upper bound check covers an equivalent list that is longer than options.
            if (index >= 0 && index < options.Length)
                return options[index];

            return defaultValue;
        }

        /// <summary>
        /// Works like the mapping parser but returns the matched option string itself, so only
        /// listed strings pass and anything else becomes defaultValue.
        /// </summary>
        private string ParseKey(string menuKey, string[] options, string defaultValue)
        {
            if (parameters != null)
            {
                string temp = string.Empty;
                if (parameters.TryGetValue(menuKey, out temp))
                {
                    for (int i = 0; i < options.Length; ++i)
                    {
                        if (temp == options[i])
                            return options[i];
                    }
                }
            }

            return defaultValue;
        }

        private void GetLoadPercentage()
        {
            loadPercentage = ParseLoadPercentage();
            this.creationSettings.ForEach(v => v.loadPercentage = loadPercentage);
        }

        private float ParseLoadPercentage()
        {
            if (parameters != null)
            {
                string loadPercentage = string.Empty;
                float tempPercentage = 0f;
                if (parameters.TryGetValue("WEIGHT_CHARGE", out loadPercentage))
                {
                    // Parsed with the invariant culture, so '.' is the decimal point and ',' is a
                    // group separator: 75.5 gives 75.5 and 1,000 gives 1000. A failed parse or a
                    // missing key gives 0.
                    if (float.TryParse(loadPercentage, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowThousands | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out tempPercentage))
                        return tempPercentage;
                }
            }
            return 0;
        }

        private void GetAids()
        {
            // ESP, ASR and ABS default to on when the key is absent or holds neither ACTIVATE nor
            // DEACTIVATE.
            bool esp = ParseBool("ESP");
            bool asr = ParseBool("ASR");
            bool abs = ParseBool("ABS");

            foreach (var creationSetting in creationSettings)
            {
                creationSetting.esp = esp;
                creationSetting.asr = asr;
                creationSetting.abs = abs;
            }
        }

        private void GetEmbeddedSystems()
        {
            // Embedded systems default to off, except the inclinometer, which defaults to on.
            bool speedLimiter = ParseBool("SPEED_LIMITER", false);
            bool cruiseSpeed = ParseBool("CRUISE_SPEED", false);
            bool blindSpotSensor = ParseBool("BLIND_SPOT_SENSOR", false);
            bool parkingSensor = ParseBool("PARKING_SENSOR", false);
            bool brakeAssistant = ParseBool("BRAKE_ASSISTANT", false);
            bool chains = ParseBool("CHAINS", false);
            bool inclinometer = ParseBool("INCLINOMETER", true);

            foreach (var creationSetting in creationSettings)
            {
                creationSetting.speedLimiter = speedLimiter;
                creationSetting.cruiseControl = cruiseSpeed;
                creationSetting.blindSpotSensor = blindSpotSensor;
                creationSetting.parkingSensor = parkingSensor;
                creationSetting.brakeAssistant = brakeAssistant;
                creationSetting.chains = chains;
                creationSetting.inclinometer = inclinometer;
            }
        }

        private bool ParseBool(string menuKey, bool defaultValue = true)
        {
            if (parameters != null)
            {
                string temp = string.Empty;
                if (parameters.TryGetValue(menuKey, out temp))
                {
                    if (temp == ACTIVATE)
                        return true;
                    else if (temp == DEACTIVATE)
                        return false;
                }
            }

            return defaultValue;
        }

        private void GetWindSettings()
        {
            // Missing or unmatched values default to NONE intensity, NORTH direction and SELF
            // space.
            WindIntesity = ParseKey("WIND_INTENSITY", menuWindIntensity, menuWindIntensity[0]);
            WindDirection = ParseKey("WIND_DIRECTION", menuWindDirection, menuWindDirection[0]);
            WindSpace = ParseKey("TODO", menuWindSpace, menuWindSpace[1]);
        }

        #endregion

        private void NotifyReady()
        {
            if (OnServiceReady != null)
                OnServiceReady(this);
        }

        /// <summary>
        /// Maps a cargo position back to its menu string by index: Superior gives FRONT, Middle
        /// gives MIDDLE, Inferior gives BACK, and any unlisted value gives MIDDLE.
        /// </summary>
        public string ParseLongitudinalLoadFromDynamicsToMenu(Cargo.LoadPosition currentValue)
        {
            return ParseKeyInArrayAndReturnLoadPositionValueInString(currentValue, menuLongitudinalLoad, loadPositions, "MIDDLE");
        }

        /// <summary>
        /// Superior gives RIGHT and Inferior gives LEFT, following the order of menuLateralLoad.
        /// </summary>
        public string ParseLateralLoadFromDynamicsToMenu(Cargo.LoadPosition currentValue)
        {
            return ParseKeyInArrayAndReturnLoadPositionValueInString(currentValue, menuLateralLoad, loadPositions, "MIDDLE");
        }

        /// <summary>
        /// Superior gives TOP, Middle gives UNIFORM and Inferior gives BOTTOM; unlisted values give
        /// UNIFORM.
        /// </summary>
        public string ParseVerticalLoadFromDynamicsToMenu(Cargo.LoadPosition currentValue)
        {
            return ParseKeyInArrayAndReturnLoadPositionValueInString(currentValue, menuVerticalLoad, loadPositions, "UNIFORM");
        }

        /// <summary>
        /// Low, Medium and High give LOW, MEDIUM and HIGH; unlisted values give LOW.
        /// </summary>
        public string ParseViscosityLevelFromDynamicsToMenu(Cargo.ViscosityMode currentValue)
        {
            return ParseKeyInArrayAndReturnLoadPositionValueInString(currentValue, menuViscosity, viscosities, "LOW");
        }

    }

}
