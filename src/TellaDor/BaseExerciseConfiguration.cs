/*
 * Defines the data carried by an exercise. BaseExerciseConfiguration holds one exercise's
 * identity, time, scenery, parameter list and training-manager exercise. ExerciseConfig is a flat
 * set of string settings for a session. ExerciseResults gathers string measurements plus lists of
 * events, infractions, goals, variables and cargo cycles. Each type is shaped for XmlSerializer
 * through attributes that map properties to XML names, and BaseExerciseConfiguration also marks
 * its backing fields for Unity serialization. ExerciseConfig can be filled from a dictionary whose
 * keys match its XML element names, and the ToString overrides of the last two types flatten each
 * object into one line for logging.
 */
namespace TellaDor {

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Serialization;
	using TellaDor.Configuration;
	using TrainingManager;
	using UnityEngine;

	/// <summary>
	/// [Serializable] and [SerializeField] let Unity store _Scenery and _parameters, while
	/// XmlSerializer works only through the public properties below. A value needs both a field and
	/// a property to appear in both forms.
	/// </summary>
	[Serializable]
	public class BaseExerciseConfiguration : IBaseExerciseConfiguration {
		/// <summary>
		/// String and integer forms of the same default, 1800; changing one without the other
		/// leaves them disagreeing.
		/// </summary>
		public const string DEFAULT_EXERCISE_DURATION = "1800";
		public const int DEFAULT_EXERCISE_DURATION_INT = 1800;

		[SerializeField]
		protected string _Scenery;


		/// <summary>
		/// Backing list for Parameters; it stays non-null after any constructor and after any
		/// non-null assignment to Parameters.
		/// </summary>
		[SerializeField]
		protected List<Param> _parameters;

		/// <summary>
		/// Unity does not serialize this private field, so only the XML path carries the
		/// training-manager exercise. The constructors create one, so TrainingManagerExercise is
		/// non-null on a fresh instance.
		/// </summary>
		private TmExercise _tmExercise;

		/// <summary>
		/// Creates an empty parameter list so the Parameters getter can call ToArray without a null
		/// check. XmlSerializer also needs this public parameterless constructor to build instances
		/// while reading.
		/// </summary>
		public BaseExerciseConfiguration () {
			_parameters = new List<Param> ();
			_tmExercise = new TmExercise ();

		}

		/// <summary>
		/// Chains to the parameterless constructor first, so _parameters exists before Id, Title
		/// and Description are set. These properties are virtual, so a subclass override of their
		/// setters runs during this constructor.
		/// </summary>
		public BaseExerciseConfiguration (string id, string title, string description) : this() {
			Id = id;
			Title = title;
			Description = description;
			_tmExercise = new TmExercise ();
		}

		#region IMODULECONFIG implementation		


		/// <summary>
		/// Id, Title and Description are virtual and written as XML attributes;
		/// ExerciseConfiguration overrides Title and Description so that they fall back to a
		/// template.
		/// </summary>
		[XmlAttribute ("id")]
		public virtual string Id {
			get;
			set;
		}

		[XmlAttribute ("title")]
		public virtual string Title {
			get;
			set;
		}

		[XmlAttribute ("description")]
		public virtual string Description {
			get;
			set;
		}


		/// <summary>
		/// Maps to the XML attribute sessionTime. As an int it is always written, even when never
		/// set, giving sessionTime="0".
		/// </summary>
		[XmlAttribute ("sessionTime")]
		public virtual int ExerciseTime {
			get;
			set;
		}

		/// <summary>
		/// Reads and writes the Unity-serialized _Scenery field, so the XML attribute and the Unity
		/// field share one value. Convert.ToString on a string returns it unchanged, including
		/// null.
		/// </summary>
		[XmlAttribute ("scenery")]
		public virtual string Scenery {
			get {
				return Convert.ToString(this._Scenery);
			}
			set {
				_Scenery = value;
			}
		}

		/// <summary>
		/// Each get returns a new array copied from _parameters, so writing into that array changes
		/// nothing here; to change the set, callers must assign a whole array. Assigning null makes
		/// ToList throw ArgumentNullException. In XML, each element becomes a parameter child
		/// inside a Parameters wrapper.
		/// </summary>
		[XmlArrayItem ("parameter")]
		public virtual Param[] Parameters { 			
			get {
				return _parameters.ToArray ();
			}
			set {
				_parameters = value.ToList();
			}
		}


		/// <summary>
		/// Serialized as a TrainingManagerExercise child element of type TmExercise. The setter
		/// accepts null, which replaces the instance the constructors made.
		/// </summary>
		[XmlElement (Type = typeof(TmExercise))]
		public virtual TmExercise TrainingManagerExercise {
			get {
				return _tmExercise;
			}

			set {
				_tmExercise = value;
			}
		}
		#endregion
	}

	/// <summary>
	/// Flat session settings, each kept as a string; nothing is parsed or checked, so a missing
	/// setting is null rather than a default.
	/// </summary>
	public class ExerciseConfig {
		[XmlElement("SESSION_ID")]
		public string SessionID {
			get;
			set;
		}

		[XmlElement("EXERCISE_ID")]
		public string ExerciseID {
			get;
			set;
		}

		[XmlElement("EXERCISE_TYPE")]
		public string ExerciseType {get; set;}

		[XmlElement("SESSION_TIME")]
		public string SessionTime {get; set;}

		[XmlElement("SCENARIO")]
		public string Scenario {get; set;}

		[XmlElement("SPAWN_POINT")]
		public string SpawnPoint {get; set;}

		[XmlElement("DAYTIME")]
		public string DayTime {get; set;}

		[XmlElement("WEATHER_TYPE")]
		public string WeatherType {get; set;}

		[XmlElement("WEATHER_INTENSITY")]
		public string WeatherIntensity {get; set;}

		[XmlElement("WIND_INTENSITY")]
		public string WindIntensity {get; set;}

		[XmlElement("WIND_DIRECTION")]
		public string WindDirection {get; set;}

		[XmlElement("TRAFFIC_INTENSITY")]
		public string TrafficIntensity {get; set;}

		[XmlElement("VEHICLE_TYPE")]
		public string VehicleType {get; set;}

		[XmlElement("TRANSMISSION_TYPE")]
		public string TransmissionType {get; set;}

		[XmlElement("CHARGE_TYPE")]
		public string ChargeType {get; set;}

		[XmlElement("POSITION_CHARGE")]
		public string PositionCharge {get; set;}

		[XmlElement("LAT_POSITION_CHARGE")]
		public string LateralPositionCharge {get; set;}

		[XmlElement("VERT_POSITION_CHARGE")]
		public string VerticalPositionCharge {get; set;}

		[XmlElement("WEIGHT_CHARGE")]
		public string WeightCharge {get; set;}

		[XmlElement("ABS")]
		public string ABS {get; set;}

		[XmlElement("ASR")]
		public string ASR {get; set;}

		[XmlElement("ESP")]
		public string ESP {get; set;}

		[XmlElement("TC")]
		public string TC {get; set;}

		[XmlElement("CHARGE_VISCOSITY")]
		public string ChargeViscosity {get; set;}

		[XmlElement("SPEED_LIMITER")]
		public string SpeedLimiter {get; set;}

		[XmlElement("CRUISE_SPEED")]
		public string CruiseSpeed {get; set;}

		[XmlElement("BLIND_SPOT_SENSOR")]
		public string BlindSpotSensor {get; set;}

		[XmlElement("PARKING_SENSOR")]
		public string ParkingSensor {get; set;}

		[XmlElement("SNOW_THICKNESS")]
		public string SnowThickness {get; set;}

		[XmlElement("CHAINS")]
		public string Chains {get; set;}

		[XmlElement("INCLINOMETER")]
		public string Inclinometer {get; set;}

		[XmlElement("BREATHALYZER_LEVEL")]
		public string BreathalyzerLevel {get; set;}

		[XmlElement("TIREDNESS_LEVEL")]
		public string TirednessLevel {get; set;}

		[XmlElement("BRAKE_ASSISTANT")]
		public string BrakeAssistant {get; set;}

		/// <summary>
		/// Formats the settings for logging; string.Format prints a null property as an empty
		/// string, so unset settings do not throw.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[ExerciseConfig: SessionID={0}, ExerciseID={1}, ExerciseType={2}, SessionTime={3}, Scenario={4}, SpawnPoint={5}, Daytime={6}, WeatherType={7}, WeatherIntensity={8}, WindIntensity={9}, WindDirection={10}, TrafficIntensity={11}, VehicleType={12}, TransmissionType={13}, ChargeType={14}, PositionCharge={15} LatPositionCharge={16}, VertPositionCharge={17}, WeightCharge={18}, ABS={19}, ASR={20}, ESP={21}, ChargeViscosity={22}, SpeedLimiter={23}, CruiseSpeed={24}, BlindSpotSensor={25}, ParkingSensor={26}, SnowThickness={27}, Chains={28}, Inclinometer={29}, BreathalyzerLevel={30}, TirednessLevel={31}, BrakeAssistant={32}]", SessionID, ExerciseID, ExerciseType, SessionTime, Scenario, SpawnPoint, DayTime, WeatherType, WeatherIntensity, WindIntensity, WindDirection, TrafficIntensity, VehicleType, this.TransmissionType, ChargeType, PositionCharge, LateralPositionCharge, VerticalPositionCharge, WeightCharge, ABS, ASR, ESP, ChargeViscosity, SpeedLimiter, CruiseSpeed, BlindSpotSensor, ParkingSensor, SnowThickness, this.Chains, Inclinometer, this.BreathalyzerLevel, this.TirednessLevel, BrakeAssistant);
		}



		/// <summary>
		/// Needed by XmlSerializer; it leaves every setting null.
		/// </summary>
		public ExerciseConfig ()
		{

		}

		/// <summary>
		/// Copies each setting whose dictionary key equals its XML element name. For example,
		/// {"SCENARIO": "city", "ABS": "1"} sets Scenario to city and ABS to 1 and leaves the rest
		/// null. SessionID, ExerciseID and ExerciseType are not looked up here, so they stay null
		/// until assigned. Keys are matched with the dictionary's own comparer, so under the
		/// default comparer "scenario" would not match.
		/// </summary>
		public ExerciseConfig (Dictionary<string, string> parameters)
		{
			Scenario = SetParameter ("SCENARIO", parameters);
			SpawnPoint = SetParameter ("SPAWN_POINT", parameters);
			SessionTime = SetParameter ("SESSION_TIME", parameters);
			SnowThickness = SetParameter ("SNOW_THICKNESS", parameters);
			DayTime = SetParameter ("DAYTIME", parameters);
			WindDirection = SetParameter ("WIND_DIRECTION", parameters);
			WindIntensity = SetParameter ("WIND_INTENSITY", parameters);
			WeatherType = SetParameter ("WEATHER_TYPE", parameters);
			WeatherIntensity = SetParameter ("WEATHER_INTENSITY", parameters);
			VehicleType = SetParameter ("VEHICLE_TYPE", parameters);
			this.TransmissionType = SetParameter ("TRANSMISSION_TYPE", parameters);
			ABS = SetParameter ("ABS", parameters);
			ASR = SetParameter ("ASR", parameters);
			ESP = SetParameter ("ESP", parameters);
			TC = SetParameter ("TC", parameters);
			SpeedLimiter = SetParameter ("SPEED_LIMITER", parameters);
			CruiseSpeed = SetParameter ("CRUISE_SPEED", parameters);
			BlindSpotSensor = SetParameter ("BLIND_SPOT_SENSOR", parameters);
			ParkingSensor = SetParameter ("PARKING_SENSOR", parameters);
			BrakeAssistant = SetParameter("BRAKE_ASSISTANT", parameters);
			this.Chains = SetParameter ("CHAINS", parameters);
			Inclinometer = SetParameter ("INCLINOMETER", parameters);
			this.BreathalyzerLevel = SetParameter ("BREATHALYZER_LEVEL", parameters);
			this.TirednessLevel = SetParameter ("TIREDNESS_LEVEL", parameters);
			PositionCharge = SetParameter ("POSITION_CHARGE", parameters);
			LateralPositionCharge = SetParameter ("LAT_POSITION_CHARGE", parameters);
			VerticalPositionCharge = SetParameter ("VERT_POSITION_CHARGE", parameters);
			WeightCharge = SetParameter ("WEIGHT_CHARGE", parameters);
			ChargeViscosity = SetParameter ("CHARGE_VISCOSITY", parameters);
			ChargeType = SetParameter ("CHARGE_TYPE", parameters);
			TrafficIntensity = SetParameter ("TRAFFIC_INTENSITY", parameters); 			

		}

		/// <summary>
		/// Returns the value for key, or null when the key is absent, so an absent key and a key
		/// mapped to null look the same. A null dictionary throws NullReferenceException at
		/// TryGetValue.
		/// </summary>
		private string SetParameter(string key, Dictionary<string, string> parameters)
		{
			string value;
			if (!parameters.TryGetValue (key, out value)) {
				return null;
			}
			return value;
		}
	}

	/// <summary>
	/// Measurements of a finished exercise, each scalar stored as a string. XmlSerializer leaves
	/// out any element whose value is null, so only recorded values appear in the XML.
	/// </summary>
	public class ExerciseResults {
		[XmlElement("FUEL_CONSUMPTION")]
		public string Fuel {get; set;}

		[XmlElement("FUEL_CONSUMPTION_LITERS_PER_HOUR")]
		public string FuelinLitersPerHour {get; set;}

		[XmlElement("FUEL_RATE")]
		public string FuelRate {get; set;}

		[XmlElement("ACCUMULATED_CONSUMPTION")]
		public string AccumulatedConsumption {get; set;}

		[XmlElement("SPEED")]
		public string Speed {get; set;}

		[XmlElement("DRIVING_TIME")]
		public string DrivingTime {get; set;}

		[XmlElement("DISTANCE_TRAVELED")]
		public string DistanceTraveled {get; set;}

		[XmlElement("EMISSIONS")]
		public string Emissions {get; set;}

		[XmlElement("SNOW_VOL")]
		public string SnowVol {get; set;}

		[XmlElement("RANGE")]
		public string Range {get; set;}

		[XmlElement("CLUTCH_TIME")]
		public string ClutchTime {get; set;}

		[XmlElement("BRAKE_TIME")]
		public string BrakeTime {get; set;}

		[XmlElement("GAS_TIME")]
		public string GasTime {get; set;}

		[XmlElement("HANDBRAKE_TIME")]
		public string HandbrakeTime {get; set;}

		[XmlElement("INCHING_PEDAL_TIME")]
		public string InchingPedalTime {get; set;}

		[XmlElement("DEADMAN_PEDAL_TIME")]
		public string DeadmanPedalTime {get; set;}

		/// <summary>
		/// Reverse-gear times run from GEAR_BACK_3 down to GEAR_BACK_1, then GEAR_0, then forward
		/// gears 1 through 18, each with its own fixed element.
		/// </summary>
		[XmlElement("GEAR_BACK_3_TIME")]
		public string GearTimeB3 {get; set;}

		[XmlElement("GEAR_BACK_2_TIME")]
		public string GearTimeB2 {get; set;}

		[XmlElement("GEAR_BACK_1_TIME")]
		public string GearTimeB1 {get; set;}

		[XmlElement("GEAR_0_TIME")]
		public string GearTime0 {get; set;}

		[XmlElement("GEAR_1_TIME")]
		public string GearTime1 {get; set;}

		[XmlElement("GEAR_2_TIME")]
		public string GearTime2 {get; set;}

		[XmlElement("GEAR_3_TIME")]
		public string GearTime3 {get; set;}

		[XmlElement("GEAR_4_TIME")]
		public string GearTime4 {get; set;}

		[XmlElement("GEAR_5_TIME")]
		public string GearTime5 {get; set;}

		[XmlElement("GEAR_6_TIME")]
		public string GearTime6 {get; set;}

		[XmlElement("GEAR_7_TIME")]
		public string GearTime7 {get; set;}

		[XmlElement("GEAR_8_TIME")]
		public string GearTime8 {get; set;}

		[XmlElement("GEAR_9_TIME")]
		public string GearTime9 {get; set;}

		[XmlElement("GEAR_10_TIME")]
		public string GearTime10 {get; set;}

		[XmlElement("GEAR_11_TIME")]
		public string GearTime11 {get; set;}

		[XmlElement("GEAR_12_TIME")]
		public string GearTime12 {get; set;}

		[XmlElement("GEAR_13_TIME")]
		public string GearTime13 {get; set;}

		[XmlElement("GEAR_14_TIME")]
		public string GearTime14 {get; set;}

		[XmlElement("GEAR_15_TIME")]
		public string GearTime15 {get; set;}

		[XmlElement("GEAR_16_TIME")]
		public string GearTime16 {get; set;}

		[XmlElement("GEAR_17_TIME")]
		public string GearTime17 {get; set;}

		[XmlElement("GEAR_18_TIME")]
		public string GearTime18 {get; set;}

		[XmlElement("GEARSHIFTS")]
		public string Gears {get; set;}

		[XmlElement("WRONG_GEARSHIFTS")]
		public string WrongGearShifts {get; set;}

		[XmlElement("CLUTCHES")]
		public string Clutches {get; set;}

		[XmlElement("SAND_GRO")]
		public string SandGro {get; set;}

		[XmlElement("SAND_DUM")]
		public string SandDum {get; set;}

		[XmlElement("ROCK_GRO")]
		public string RockGro {get; set;}

		[XmlElement("ROCK_DUM")]
		public string RockDum {get; set;}

		[XmlElement("MAT_CRU")]
		public string MatCru {get; set;}

		[XmlElement("MAX_ROLLING")]
		public string MaxRolling {get; set;}

		[XmlElement("MAX_PITCHING")]
		public string MaxPitching {get; set;}

		[XmlElement("CARGOS_MOVED")]
		public string CargosMoved {get; set;}

		[XmlElement("LIFT_DISPLACEMENT")]
		public string LiftDisplacement {get; set;}

		[XmlElement("WHEEL_ANGLE")]
		public string WheelEulerAngle {get; set;}

		[XmlElement("COL_ACCEL")]
		public string CollisionAccelerationAverage {get; set;}

		[XmlElement("CRUISE_CONTROL_SPEED")]
		public string CruiseControlSpeed {get; set;}

		[XmlElement("ENGINE_IDLE")]
		public string EngineIdle {get; set;}

		[XmlElement("ENGINE_INERTIA")]
		public string EngineInertia {get; set;}

		/// <summary>
		/// The five lists are public fields with no initializer, so each is null until assigned.
		/// XmlSerializer writes a wrapper such as EVENTS with one EVENT child per entry, and leaves
		/// the wrapper out when the list is null.
		/// </summary>
		[XmlArray("EVENTS")]
		[XmlArrayItem("EVENT")]
		public List<EventHistory> events;

		[XmlArray("INFRACTION_ERRORS")]
		[XmlArrayItem("INFRACTION_ERROR")]
		public List<HistoryLog> infractions;

		[XmlArray("GOALS")]
		[XmlArrayItem("GOAL")]
		public List<Goal> goals;

		[XmlArray("TM_VARIABLES")]
		[XmlArrayItem("TM_VARIABLE")]
		public List<TMVariable> tmVariables;

		[XmlArray("CARGO_CYCLES")]
		[XmlArrayItem("CARGO_CYCLE")]
		public List<MachineryCargoCycle> cargoCycles;

		[XmlElement("LEFT_TRACK_TIME")]
		public string LeftTrackPedalTime {get; set;}

		[XmlElement("RIGHT_TRACK_TIME")]
		public string RightTrackPedalTime {get; set;}

		[XmlElement("OPEN_BUCKET_TIME")]
		public string OpenBucketPedalTime {get; set;}

		[XmlElement("CLOSE_BUCKET_TIME")]
		public string CloseBucketPedalTime {get; set;}

		[XmlElement("RETARDER_TIME")]
		public string RetarderPedalTime {get; set;}

		[XmlElement("AVERAGE_LOAD_PERCENT")]
		public string AverageLoadPercent {get; set;}

		[XmlElement("BRAKE_IN_MOVEMENT")]
		public string BrakeInMovement {get; set;}



		/// <summary>
		/// Joins each list's entries with commas, using each entry's own ToString. For example, two
		/// events whose ToString give A and B produce events=A,B. A null list becomes an empty
		/// string, so logging does not throw when a list was never assigned.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("ExerciseConfig: FuelConsumption={0}, FuelRate={1}, " +
				"AccumulatedConsumption={2}, Speed={3}, DrivingTime={4}, DistanceTraveled={5}, Emissions={6},"+
				" SnowVol={7}, Range={8}," +
				" ClutchTime={9}, GearTimeB3={10}, GearTimeB2={11}, GearTimeB1={12}, GearTime0={13}, GearTime1={14}, GearTime2={15}," +
				" GearTime3={16}, GearTime4={17}, GearTime5={18}, GearTime6={19}, GearTime7={20}, GearTime8={21}, GearTime9={22},"+
				" GearTime10={23}, GearTime11={24}, GearTime12={25}, GearTime13={26}, GearTime14={27}, GearTime15={28}, GearTime16={29}, GearTime17={30},"+
				" GearTime18={31},WrongGearShifts={32}, Clutches={33}, SandGro={34}, SandDum={35}, RockGro={36}, RockDum={37}, MatCru={38},"+
				" MaxRolling={39}, MaxPitching={40}, CruiseControlSpeed={41}, EngineIdle={42}, EngineInertia={43}, events={44}, infractions={45}, goals={46}, cargoCycles={47}, tmVariables={48}, BrakeInMovement={49}",
				Fuel, FuelRate, AccumulatedConsumption, Speed, DrivingTime, DistanceTraveled, Emissions, SnowVol, Range,
				ClutchTime, GearTimeB3, GearTimeB2, GearTimeB1, GearTime0, GearTime1, GearTime2, GearTime3, GearTime4,
				GearTime5, GearTime6, GearTime7, GearTime8, GearTime9, GearTime10, GearTime11, GearTime12, GearTime13, GearTime14, GearTime15,
				GearTime16, GearTime17, GearTime18, WrongGearShifts, Clutches, SandGro, SandDum, RockGro, RockDum, MatCru, MaxRolling,
				MaxPitching, CruiseControlSpeed, EngineIdle, EngineInertia, events != null ? string.Join(",", events.ToArray().Select(x => x.ToString()))
				: string.Empty, infractions != null ? string.Join(",", infractions.ToArray().Select(x => x.ToString())) : string.Empty, goals != null ? string.Join(",", goals.ToArray().Select(x=> x.ToString())) : string.Empty, 
				cargoCycles != null ? string.Join(",", cargoCycles.ToArray().Select(x => x.ToString())) : string.Empty,
				tmVariables != null ? string.Join(",", tmVariables.ToArray().Select(x => x.ToString())) : string.Empty,
				BrakeInMovement);
		}
	}
}
