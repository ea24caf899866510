/*
 * Reads vehicle telemetry from the data bus and converts it, and derives figures such as top speed
 * and braking distance from the physics settings. Bus values are integers scaled by a resolution,
 * 1000 by default and 10000 for pedal inputs, which ODBII2Float divides out. Engine lookups fall
 * back to the caller's default when the vehicle exposes no Engine object.
 */
using VehicleDynamics.ComponentBasedModel;
using UnityEngine;
using System.Linq;
using System;
using VehiclePhysics;

namespace VehicleDynamics {
	/*
	 * Utility methods
	 */
	public static class Utils {
		
		/**
		 * Convert supersimulator units to other units
		 */
		public const float MeterPerSecond2KilometerPerHour = 3.6f;
		public const float KilometerPerHour2MeterPerSecond = 0.277f;
		/// <summary>
		/// Close to 2π/60: one revolution per minute is about 0.1047 rad/s.
		/// </summary>
		public const float Rpm2RadPerSecond = 0.1047f;

		/// <summary>
		/// Example: 12345 at the default resolution gives 12.345.
		/// </summary>
		public static float ODBII2Float(int ODBIIValueFormat, float resolution = 1000f){
			return ODBIIValueFormat/resolution;
		}

		public static int Float2ODBII(float floatValueFormat, float resolution = 1000f){
			// The cast truncates toward zero: 1.2345 at resolution 1000 gives 1234, and -1.2345
			// gives -1234.
			return (int) (floatValueFormat * resolution);
		}
		
		public static float SpeedInMeterPerSecond(VehicleBase vehicle) {
			return ODBII2Float( vehicle.data.Get(Channel.Vehicle, VehicleData.Speed));
		}

		public static float MaxSpeedInKmPerHour(VehicleBase vehicle, float defautlValue){
			// Any vehicle that is not a VPVehicleController, including null, gets defautlValue.
			var v = vehicle as VPVehicleController;
			if(v != null){
				return MaxSpeedInKmPerHour(v);
			}
			return defautlValue;
		}

		public static float GetMaxRpm(VehicleBase vehicle, float defaultValue){
			var engine = (VehiclePhysics.Engine) vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
			if(engine != null){
				// With the limiter on, its ceiling is returned instead of maxRpm.
				return engine.settings.rpmLimiter ? engine.settings.rpmLimiterMax : engine.settings.maxRpm;
			}
			return defaultValue;
		}
		
		public static float GetIdleRpm(VehicleBase vehicle, float defaultValue){
			var engine = (VehiclePhysics.Engine) vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
			if(engine != null){
				return engine.settings.idleRpm;
			}
			return defaultValue;
		}

		public static float GetMinRpm(VehicleBase vehicle, float defaultValue){
			var engine = (VehiclePhysics.Engine) vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
			if(engine != null){
				// Example: idle 800 rpm with stallBias 0.5 gives 400.
				return engine.settings.idleRpm * engine.settings.stallBias;
			}
			return defaultValue;
		}

		public static float MaxSpeedInKmPerHour(VPVehicleController vehicle){
			// The first wheel's radius stands for all wheels. Last() throws
			// InvalidOperationException when there are no forward gears.
			var wheelRadius = vehicle.wheelState[0].wheelCol.radius;
			var diferentialRatio = vehicle.differential.gearRatio;
			var lastGearRatio = vehicle.gearbox.forwardGearRatios.Last();
			var maxRpm = vehicle.engine.maxRpm;
			
			return MaxSpeedInKmPerHour(wheelRadius, diferentialRatio, lastGearRatio, maxRpm);
		}

		/// <summary>
		/// The single-speed drive has no gearbox, so the gear-ratio slot is passed as 1 and an
		/// electric car's top speed divides by the differential ratio once.
		/// </summary>
		public static float MaxSpeedInKmPerHour(VehiclePhysics.Specialized.VPElectricVehicleController vehicle){
			var wheelRadius = vehicle.wheelState[0].wheelCol.radius;
			var diferentialRatio = vehicle.differential.gearRatio;
			var maxRpm = vehicle.electricMotor.maxRpm;
			
			return MaxSpeedInKmPerHour(wheelRadius, diferentialRatio, 1f, maxRpm);
		}

		public static float MaxSpeedInKmPerHour(float wheelRadius, float differentialRatio, float lastGearRatio, float maxRpm){
			float angularSpeed = maxRpm * Rpm2RadPerSecond;
			// Example: radius 0.3 m and 6000 rpm give 628.2 rad/s; ratios 4 and 0.8 give 0.3 ×
			// 628.2 / 3.2 ≈ 58.9 m/s, about 212 km/h.
			return wheelRadius * angularSpeed / (differentialRatio * lastGearRatio) * MeterPerSecond2KilometerPerHour;
		}

		public static float TheoricalBrakingDistanceInMeters(VehicleBase vehicle){
			float v = SpeedInMeterPerSecond(vehicle);
			// Euler angles run from 0 to 360, but cosine treats 350° like 10°, so both pitches
			// give the same factor.
			float theta = vehicle.transform.localEulerAngles.x * Mathf.Deg2Rad;
			float u = 0.65f; //friction
			float g = 9.807f;
			
			// Example on flat ground at 20 m/s: 400 / (2 × 0.65 × 9.807) ≈ 31.4 m.
			return v * v / (2*u * g * Mathf.Cos(theta));
		}

		public static float GetBraking(VehicleBase vehicle){
			return ODBII2Float(vehicle.data.Get(Channel.Input, InputData.Brake), 10000f);
		}
		public static bool IsBraking(VehicleBase vehicle){
			// At resolution 10000, a raw 500 gives exactly 0.05 and does not count as braking; 501
			// does.
			return GetBraking(vehicle) > 0.05f;
		}

		public static int GetGearboxGear(VehicleBase vehicle){
			return vehicle.data.Get(Channel.Vehicle, 12);
		}

		public static bool IsGearboxShifting(VehicleBase vehicle){
			return vehicle.data.Get(Channel.Vehicle, 14) == 1;
		}

		public static float GetRpm(VehicleBase vehicle){
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.EngineRpm));
		}

		public static float GetEngineTorque(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.EngineTorque));
		}
		
		public static float GetEnginePower(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.EnginePower));
		}
		
		public static float GetEngineLoad(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.EngineLoad));
		}

		public static float GetEngineFuelRate(VehicleBase vehicle){
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, 9));
		}
		
		public static float GetEngineFuelRateL100km(VehicleBase vehicle){
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, 21));
		}

		public static bool IsEngineWorking(VehicleBase vehicle) {
			// Any positive value counts as working, while stalled requires exactly 1.
			return vehicle.data.Get(Channel.Vehicle, VehicleData.EngineWorking) > 0;
		}

		public static bool IsEngineStalled(VehicleBase vehicle) {
			return vehicle.data.Get(Channel.Vehicle, VehicleData.EngineStalled) == 1;
		}

		public static int GetKeyState(VehicleBase vehicle){
			return vehicle.data.Get(Channel.Input, 9);
		}
		public static bool IsOff(VehicleBase vehicle){
			// Negative key states count as off; zero and above do not.
			return GetKeyState(vehicle) < 0;
		}
		
		public static float GetClutchPedal(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Input, InputData.Clutch), 10000f);
		}
	}

}
