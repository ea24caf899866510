/*
 * Gathers shared identifiers for traffic: string constants naming lighting properties and a
 * turning animation parameter, a numeric id for each vehicle model, the subset of ids counted as
 * emergency vehicles, and the kinds of entity that can cross.
 */
using System;
using UnityEngine;

namespace VehicleFactory
{
	[System.Serializable]
	public class TrafficVehicleInfo
	{
		public const string BEAM_LIGHTS_PROPERTY_NAME = "_Beams";
		public const string DIPS_LIGHTS_PROPERTY_NAME = "_PositionDips";
		public const string BRAKE_LIGHTS_PROPERTY_NAME = "_Brakes";
		public const string LBLINKER_LIGHTS_PROPERTY_NAME = "_LBlinker";
		public const string RBLINKER_LIGHTS_PROPERTY_NAME = "_RBlinker";
		public const string EMERGENCY_LIGHTS_PROPERTY_NAME = "_Emergency";
		public const string TURNING_ANIMATION_PARAMETER = "TurningCoef";

		/// <summary>
		/// Values run from 0 to 57 with no gaps. Unity serializes enum fields as their numbers, so
		/// changing a value changes what already stored data refers to.
		/// </summary>
		public enum Id
		{
			Focus = 0,
			Golf = 1,
			Caravan = 2,
			RigidTruck = 3,
			Bus = 4,
			Motorbike = 5,
			Bicycle = 6,
			Pedestrian = 7,
			Taxi = 8,
			Minibus = 9,
			/// <summary>
			/// The three emergency ids take their values, 10 to 12, from EmergencyVehicles, so the
			/// two enums agree numerically, and TrafficVehicleType.IsEmergencyVehicle relies on
			/// that.
			/// </summary>
			Police = EmergencyVehicles.Police,
			FiremanTruck = EmergencyVehicles.FiremanTruck,
			Ambulance = EmergencyVehicles.Ambulance,
			Impala = 13,
			Suzuki = 14,
			Lancia = 15,
			Bus_BRT = 16,
			Kenworth = 17,
			Hilux = 18,
			Dumper = 19,
			BicycleExclusive = 20,
			CRV = 21,
			MazdaCX7 = 22,
			MazdaCX7Mate = 23,
			RenaultClio = 24,
			Passat = 25,
			AudiS5 = 26,
			MercedesSL500 = 27,
			ChevroletVanExpress = 28,
			ChevroletAvalanche = 29,
			Scooter = 30,
			Train = 31,
			Taxi2 = 32,
			Taxi3 = 33,
			RigidTruck2 = 34,
			RigidTruck3 = 35,
			RigidTruck4 = 36,
			RigidTruck5 = 37,
			RigidTruck6 = 38,
			RigidTruck7 = 39,
			Bus2 = 40,
			Bus3 = 41,
			Bus4 = 42,
			Bus5 = 43,
			Bus6 = 44,
			Bus7 = 45,
			ChevroletVanExpressDirt = 46,
			ChevroletAvalancheDirt = 47,
			Mixta3CX = 48,
			Suspect = 49,
			PoliceInterceptor = 50,
			PolicePickupF150 = 51,
			FForklift = 52,
			LForklift = 53,
			ScaniaTanker = 54,
			HitachiEH5000 = 55,
			HitachiEH4000 = 56,
			HitachiEH3500 = 57

		}

		public enum EmergencyVehicles
		{
			Police = 10,
			FiremanTruck = 11,
			Ambulance = 12
		}

		public enum CrossingEntityId
		{
			/// <summary>
			/// These are numbered separately from Id: Pedestrian is 1 here but 7 in Id.
			/// </summary>
			Animal = 0,
			Pedestrian = 1
			
		}
		
		
	}
}
