/*
 * Models the settings for a free-driving session. FreeExercise carries only a state code from
 * FREE_EXERCISE_STATE and turns it into a yes/no flag. FreeExerciseConfig holds every session
 * setting (scenario, weather, vehicle, cargo, traffic, drink intake, fatigue and so on) as a raw
 * string. It can be filled by XmlSerializer from the elements named in its attributes, or from a
 * key/value dictionary through the second constructor. In this file each value stays a string,
 * neither parsed nor checked.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TellaDor
{
	public class FreeExercise
	{

		[XmlElement("FREE_EXERCISE_STATE")]
		public string State { get; set; }

		/// <summary>
		/// Returns true only for the exact string "0"; a null State throws NullReferenceException.
		/// </summary>
		public bool IsFreeExercise()
		{
			return State.Equals("0");
		}

		public override string ToString()
		{
			return string.Format("[FreeExercise: State={0}]", State);
		}
	}

	public class FreeExerciseConfig
	{

		/// <summary>
		/// Used by XmlSerializer, which creates the object and then sets each property from its
		/// element; elements missing from the XML leave their property null.
		/// </summary>
		public FreeExerciseConfig(){ }

		/// <summary>
		/// Copies each setting from the dictionary by key. A missing key gives null rather than an
		/// exception, so a dictionary holding only {"SCENARIO": "x"} yields Scenario "x" and every
		/// other property null. The dictionary itself must not be null, since SetParameter calls
		/// TryGetValue on it. FinalRepetition and CarBreakdown are not read here and stay null.
		/// </summary>
		public FreeExerciseConfig(Dictionary<string,string> parameters)
		{

			// Order does not matter: each call reads the dictionary on its own and sets exactly
			// one property.
			this.Scenario = SetParameter("SCENARIO", parameters);
			this.SpawnPoint = SetParameter("SPAWN_POINT", parameters);
			this.SessionTime = SetParameter("SESSION_TIME", parameters);
			this.SnowThickness = SetParameter("SNOW_THICKNESS", parameters);
			this.DayTime = SetParameter("DAYTIME", parameters);
			// The key here matches the XML element name. The same holds for the drink, driver,
			// ingestion and fatigue fields below.
			this.DaySpeed = SetParameter("DAYSPEED", parameters);
			this.WindDirection = SetParameter("WIND_DIRECTION", parameters);
			this.WindIntensity = SetParameter("WIND_INTENSITY", parameters);
			this.WeatherType = SetParameter("WEATHER_TYPE", parameters);
			this.WeatherIntensity = SetParameter("WEATHER_INTENSITY", parameters);
			this.VehicleType = SetParameter("VEHICLE_TYPE", parameters);
			this.TransmissionType = SetParameter("TRANSMISSION_TYPE", parameters);
			// The dictionary keys for the two tyre pressures are F_TIRES_PRESSURE and
			// R_TIRES_PRESSURE, so whoever builds the dictionary has to supply those exact keys
			// for these two values.
			this.FWheelPressure = SetParameter("F_TIRES_PRESSURE", parameters);
			this.RWheelPressure = SetParameter("R_TIRES_PRESSURE", parameters);
			this.ABS = SetParameter("ABS", parameters);
			this.ASR = SetParameter("ASR", parameters);
			this.ESP = SetParameter("ESP", parameters);
			this.SpeedLimiter = SetParameter("SPEED_LIMITER", parameters);
			this.CruiseSpeed = SetParameter("CRUISE_SPEED", parameters);
			this.BlindSpotSensor = SetParameter("BLIND_SPOT_SENSOR", parameters);
			this.ParkingSensor = SetParameter("PARKING_SENSOR", parameters);
			this.BrakeAssistant = SetParameter("BRAKE_ASSISTANT", parameters);
			this.Chains = SetParameter("CHAINS", parameters);
			this.Inclinometer = SetParameter("INCLINOMETER", parameters);
			this.Fuel = SetParameter("FUEL", parameters);
			this.PositionCharge = SetParameter("POSITION_CHARGE", parameters);
			this.LateralPositionCharge = SetParameter("LAT_POSITION_CHARGE", parameters);
			this.VerticalPositionCharge = SetParameter("VERT_POSITION_CHARGE", parameters);
			this.WeightCharge = SetParameter("WEIGHT_CHARGE", parameters);
			this.ChargeViscosity = SetParameter("CHARGE_VISCOSITY", parameters);
			this.ChargeType = SetParameter("CHARGE_TYPE", parameters);
			this.PedestrianIntensity = SetParameter("PEDESTRIAN_INTENSITY", parameters);
			this.PedestrianType = SetParameter("PEDESTRIAN_TYPE", parameters);
			this.TrafficIntensity = SetParameter("TRAFFIC_INTENSITY", parameters);
			this.TrafficStress = SetParameter("TRAFFIC_STRESS", parameters);
			this.Beer = SetParameter("BEER", parameters);
			this.Wine = SetParameter("WINE", parameters);
			this.Champagne = SetParameter("CHAMPAGNE", parameters);
			this.Vodka = SetParameter("VODKA", parameters);
			this.Whiskey = SetParameter("WHISKEY", parameters);
			this.DriverWeight = SetParameter("DRIVER_WEIGHT", parameters);
			this.IngestionTime = SetParameter("INGESTION_TIME", parameters);
			this.Ingestion_Speed = SetParameter("INGESTION_SPEED", parameters);
			this.Fatigue = SetParameter("FATIGUE", parameters);

		}

		/// <summary>
		/// Each XmlElement name below is the tag read and written for its property; renaming a
		/// property leaves the XML unchanged, while changing a tag changes which element is read.
		/// </summary>
		[XmlElement("SCENARIO")]
		public string Scenario { get; set; }

		[XmlElement("SPAWN_POINT")]
		public string SpawnPoint { get; set; }

		[XmlElement("SESSION_TIME")]
		public string SessionTime { get; set; }

		[XmlElement("DAYTIME")]
		public string DayTime { get; set; }

		[XmlElement("DAYSPEED")]
		public string DaySpeed { get; set; }

		[XmlElement("WEATHER_TYPE")]
		public string WeatherType { get; set; }

		[XmlElement("WEATHER_INTENSITY")]
		public string WeatherIntensity { get; set; }

		[XmlElement("WIND_INTENSITY")]
		public string WindIntensity { get;  set; }

		[XmlElement("WIND_DIRECTION")]
		public string WindDirection { get;  set; }

		[XmlElement("VEHICLE_TYPE")]
		public string VehicleType { get; set; }

		[XmlElement("TRANSMISSION_TYPE")]
		public string TransmissionType { get; set; }

		[XmlElement("WEIGHT_CHARGE")]
		public string WeightCharge { get; set; }

		[XmlElement("POSITION_CHARGE")]
		public string PositionCharge { get; set; }

		[XmlElement("LAT_POSITION_CHARGE")]
		public string LateralPositionCharge { get; set; }

		[XmlElement("VERT_POSITION_CHARGE")]
		public string VerticalPositionCharge { get; set; }

		[XmlElement("CHARGE_TYPE")]
		public string ChargeType { get; set; }

		[XmlElement("CHARGE_VISCOSITY")]
		public string ChargeViscosity { get; set; }

		[XmlElement("F_WHEEL_PRESSURE")]
		public string FWheelPressure { get; set; }

		[XmlElement("R_WHEEL_PRESSURE")]
		public string RWheelPressure { get; set; }

		[XmlElement("PEDESTRIAN_INTENSITY")]
		public string PedestrianIntensity { get; set; }

		[XmlElement("PEDESTRIAN_TYPE")]
		public string PedestrianType { get; set; }

		[XmlElement("TRAFFIC_INTENSITY")]
		public string TrafficIntensity { get; set; }

		[XmlElement("TRAFFIC_STRESS")]
		public string TrafficStress { get; set; }

		[XmlElement("FINAL_REPETITION")]
		public string FinalRepetition { get; set; }

		[XmlElement("CAR_BREAKDOWN")]
		public string CarBreakdown { get; set; }

		[XmlElement("FUEL")]
		public string Fuel { get; set; }

		[XmlElement("BEER")]
		public string Beer { get; set; }

		[XmlElement("WINE")]
		public string Wine { get; set; }

		[XmlElement("CHAMPAGNE")]
		public string Champagne { get; set; }

		[XmlElement("VODKA")]
		public string Vodka { get; set; }

		[XmlElement("WHISKEY")]
		public string Whiskey { get; set; }

		[XmlElement("DRIVER_WEIGHT")]
		public string DriverWeight { get; set; }

		[XmlElement("INGESTION_TIME")]
		public string IngestionTime { get; set; }

		[XmlElement("INGESTION_SPEED")]
		public string Ingestion_Speed { get; set; }

		[XmlElement("FATIGUE")]
		public string Fatigue { set; get; }

		[XmlElement("ESP")]
		public string ESP { set; get; }

		[XmlElement("ABS")]
		public string ABS { set; get; }

		[XmlElement("ASR")]
		public string ASR { set; get; }

		[XmlElement("SPEED_LIMITER")]
		public string SpeedLimiter { set; get; }

		[XmlElement("CRUISE_SPEED")]
		public string CruiseSpeed { set; get; }

		[XmlElement("BLIND_SPOT_SENSOR")]
		public string BlindSpotSensor { set; get; }

		[XmlElement("PARKING_SENSOR")]
		public string ParkingSensor { set; get; }

		[XmlElement("BRAKE_ASSISTANT")]
		public string BrakeAssistant { set; get; }

		[XmlElement("SNOW_THICKNESS")]
		public string SnowThickness { set; get; }

		[XmlElement("CHAINS")]
		public string Chains { set; get; }

		[XmlElement("INCLINOMETER")]
		public string Inclinometer { set; get; }

		/// <summary>
		/// Returns the value stored under key, or null when the key is absent; TryGetValue already
		/// leaves value at its default in that case, so the explicit return null gives the same
		/// result. The lookup uses the dictionary's own comparer, which by default is
		/// case-sensitive, so "scenario" would not match SCENARIO.
		/// </summary>
		private string SetParameter(string key, Dictionary<string, string> parameters)
		{

			string value;

			if( !parameters.TryGetValue(key, out value) )
			{

				return null;
			}

			return value;
		}

		/// <summary>
		/// Placeholder {n} takes the n-th argument, so adding a setting needs both a label in the
		/// format string and an argument at the same position; null values print as empty text.
		/// </summary>
		public override string ToString()
		{
			return string.Format("[FreeExerciseConfig: Scenario={0}, DayTime={1}, DaySpeed={2}, WeatherType={3}, WeatherIntensity={4}, VehicleType={5}, TransmissionType={6}, ChargeViscosity={7}, FWheelPressure={8}, RWheelPressure={9}, PedestrianIntensity={10}, PedestrianType={11}, TrafficIntensity={12}, TrafficStress={13}, FinalRepetition={14}, CarBreakdown={15} Fuel={16}, Beer={17}, Wine={18}, Champagne={19}, Vodka={20}, Whiskey={21}, DriverWeight={22}, IngestionTime={23}, Ingestion_Speed ={24}, Fatigue={25}, SessionTime={26}, ESP={27}, ABS={28}, ASR={29}, SpeedLimiter={30}, CruiseSpeed={31}, BlindSpotSensor={32}, ParkingSensor={33}, SnowThickness={34}, Chains={35}, Inclinometer={36}]", Scenario, DayTime, DaySpeed, WeatherType, WeatherIntensity, VehicleType, TransmissionType, ChargeViscosity, FWheelPressure, RWheelPressure, PedestrianIntensity, PedestrianType, TrafficIntensity, TrafficStress, FinalRepetition, CarBreakdown, Fuel, Beer, Wine, Champagne, Vodka, Whiskey, DriverWeight, IngestionTime, Ingestion_Speed, Fatigue, SessionTime, ESP, ABS, ASR, SpeedLimiter, CruiseSpeed, BlindSpotSensor, ParkingSensor, SnowThickness, Chains, Inclinometer);
		}

	}

}
