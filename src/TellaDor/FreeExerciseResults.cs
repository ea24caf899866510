/*
 * Holds the measurements reported after a free-driving session, in the form XmlSerializer reads
 * and writes them: lists of events and infractions, driving time, speed, distance, fuel and
 * emissions figures, pedal and per-gear times, and a block of machinery and cargo evaluation
 * values. Every scalar is a string, so units and number format are whatever the producer wrote,
 * and nothing here converts them.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TellaDor
{

	public class FreeExerciseResults
	{

		/// <summary>
		/// Public fields are serialized like properties; the EVENTS wrapper holds one EVENT element
		/// per entry. The list is not created in this class, so code has to check it for null
		/// before use.
		/// </summary>
		[XmlArray("EVENTS"), XmlArrayItem("EVENT")]
		public List<EventHistory> events;

		/// <summary>
		/// Infractions are read from INFRACTION_ERROR items inside INFRACTIONS; the item name is
		/// not the wrapper's singular form.
		/// </summary>
		[XmlArray("INFRACTIONS"), XmlArrayItem("INFRACTION_ERROR")]
		public List<HistoryLog> infractions;

		[XmlElement("DRIVING_TIME")]
		public string DrivingTime { get; set; }

		[XmlElement("SPEED")]
		public string Speed { get; set; }

		[XmlElement("DISTANCE_TRAVELED")]
		public string DistanceTraveled { get; set; }

		[XmlElement("FUEL_CONSUMPTION")]
		public string Fuel { get; set; }

		[XmlElement("EMISSIONS")]
		public string Emissions { get; set; }

		[XmlElement("RANGE")]
		public string Range { get; set; }

		[XmlElement("GEARSHIFTS")]
		public string Gears { get; set; }

		[XmlElement("CLUTCHES")]
		public string Clutches { get; set; }

		[XmlElement("GAS_TIME")]
		public string GasTime { get; set; }

		[XmlElement("CLUTCH_TIME")]
		public string ClutchTime { get; set; }

		[XmlElement("BRAKE_TIME")]
		public string BrakeTime { get; set; }

		[XmlElement("HANDBRAKE_TIME")]
		public string HandbrakeTime { get; set; }

		[XmlElement("INCHING_PEDAL_TIME")]
		public string InchingPedalTime { get; set; }

		[XmlElement("DEADMAN_PEDAL_TIME")]
		public string DeadmanPedalTime { get; set; }

		[XmlElement("WRONG_GEARSHIFTS")]
		public string WrongGearShifts { get; set; }

		/// <summary>
		/// Per-gear time elements run from GEAR_BACK_2_TIME and GEAR_BACK_1_TIME through
		/// GEAR_0_TIME up to GEAR_16_TIME, one property each; a gear with no element stays null.
		/// </summary>
		[XmlElement("GEAR_BACK_2_TIME")]
		public string GearTimeB2 { get; set; }

		[XmlElement("GEAR_BACK_1_TIME")]
		public string GearTimeB1 { get; set; }

		[XmlElement("GEAR_0_TIME")]
		public string GearTime0 { get; set; }

		[XmlElement("GEAR_1_TIME")]
		public string GearTime1 { get; set; }

		[XmlElement("GEAR_2_TIME")]
		public string GearTime2 { get; set; }

		[XmlElement("GEAR_3_TIME")]
		public string GearTime3 { get; set; }

		[XmlElement("GEAR_4_TIME")]
		public string GearTime4 { get; set; }

		[XmlElement("GEAR_5_TIME")]
		public string GearTime5 { get; set; }

		[XmlElement("GEAR_6_TIME")]
		public string GearTime6 { get; set; }

		[XmlElement("GEAR_7_TIME")]
		public string GearTime7 { get; set; }

		[XmlElement("GEAR_8_TIME")]
		public string GearTime8 { get; set; }

		[XmlElement("GEAR_9_TIME")]
		public string GearTime9 { get; set; }

		[XmlElement("GEAR_10_TIME")]
		public string GearTime10 { get; set; }

		[XmlElement("GEAR_11_TIME")]
		public string GearTime11 { get; set; }

		[XmlElement("GEAR_12_TIME")]
		public string GearTime12 { get; set; }

		[XmlElement("GEAR_13_TIME")]
		public string GearTime13 { get; set; }

		[XmlElement("GEAR_14_TIME")]
		public string GearTime14 { get; set; }

		[XmlElement("GEAR_15_TIME")]
		public string GearTime15 { get; set; }

		[XmlElement("GEAR_16_TIME")]
		public string GearTime16 { get; set; }


		[XmlElement("FUEL_RATE")]
		public string FuelRate { get; set; }

		[XmlElement("ACCUMULATED_CONSUMPTION")]
		public string AccumulatedConsumption { get; set; }

		// **** Evaluations data

		[XmlElement("SNOW_VOL")]
		public string SnowVol { get; set; }

		[XmlElement("MAX_ROLLING")]
		public string MaxRolling { get; set; }

		[XmlElement("MAX_PITCHING")]
		public string MaxPitching { get; set; }

		[XmlElement("SAND_GRO")]
		public string SandGro { get; set; }

		[XmlElement("SAND_DUM")]
		public string SandDum { get; set; }

		[XmlElement("ROCK_GRO")]
		public string RockGro { get; set; }

		[XmlElement("ROCK_DUM")]
		public string RockDum { get; set; }

		[XmlElement("MAT_CRU")]
		public string MatCru { get; set; }

		[XmlElement("CARGOS_MOVED")]
		public string CargosMoved { get; set; }

		[XmlElement("LIFT_DISPLACEMENT")]
		public string LiftDisplacement { get; set; }

		/// <summary>
		/// The property and its tag have different names: code uses WheelEulerAngle, while the XML
		/// uses WHEEL_ANGLE.
		/// </summary>
		[XmlElement("WHEEL_ANGLE")]
		public string WheelEulerAngle { get; set; }

		[XmlElement("COLLISION_ACCELERATION_AVERAGE")]
		public string CollisionAccelerationAverage { get; set; }

		/// <summary>
		/// Summarises only driving time, distance and speed; a null value turns into empty text in
		/// the string concatenation.
		/// </summary>
		public override string ToString()
		{
			return "DrivingTime: " + this.DrivingTime + ", DistanceTraveled: " + this.DistanceTraveled + ", Speed: " + this.Speed;
		}
	}
}
