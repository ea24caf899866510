/*
 * Publishes the sensor controller's engine, speed, distance, time and brake readings to the bus on
 * each Write call. Most float readings are rounded to two decimals before writing, and the
 * acceleration vector to four. The idle, inertia and brake-in-movement values go out unrounded.
 */
namespace TellaDor.Services.Bus {

    using UnityEngine;
    using VehicleDynamics.Sensor;

    public class SensorControllerWriter : ComponentWriter<ISensorController, SensorControllerWriter>, IBusWriter
    {
        public void Write()
        {
            // System.Math.Round works on the value widened to double, and the result is cast back
            // to float, so 0.4567 goes out as 0.46.
            bus.Write(DataBusKey.RpmNormalized, (float)(System.Math.Round(component.RpmNormalized, 2)));
            bus.Write(DataBusKey.VelocityNormalized, (float)(System.Math.Round(component.SpeedNormalized,  2)));
            bus.Write(DataBusKey.MotorOilTem, (float)System.Math.Round(component.OilTemperature, 2));
            bus.Write(DataBusKey.MotorOilPressure, (float)System.Math.Round(component.OilPressure, 2));
            
            // Engine temperature is written twice, under MotorWTem and under EngineTemperature,
            // with the same rounded value.
            bus.Write(DataBusKey.MotorWTem, (float)System.Math.Round(component.EngineTemperature, 2));
            bus.Write(DataBusKey.EngineTemperature, (float)System.Math.Round(component.EngineTemperature, 2));
            
            // Odometer carries the DistanceRecorder value, while DistanceTraveled carries the
            // distance in kilometres.
            bus.Write(DataBusKey.Odometer, (float)System.Math.Round(component.DistanceRecorder, 2));
            bus.Write(DataBusKey.DistanceTraveled, (float)System.Math.Round(component.DistanceTraveledInKilometers,  2));
            
            bus.Write(DataBusKey.TimeTravelInSeconds, (float)System.Math.Round(component.TimeInSeconds, 2));
            bus.Write(DataBusKey.TimeTravelInMinutes, (float)System.Math.Round(component.TimeInMinutes, 2));
            
            bus.Write(DataBusKey.AverageVelocity, (float)System.Math.Round(component.MeanSpeedInKmPerHour, 2));
            bus.Write(DataBusKey.BrakePressure, (float)System.Math.Round(component.BrakePressure, 2));
            bus.Write(DataBusKey.LocalAcceleration, 
                RoundValues(component.LocalAccelerationNormalized, 4));

            bus.Write(DataBusKey.EngineIdle, component.EngineIdling);
            bus.Write(DataBusKey.EngineInertia, component.EngineInertia);
            bus.Write(DataBusKey.BrakeInMovement, component.BrakeInMovement);
        }

        public void Dispose()
        {

        }

        /// <summary>
        /// Vector3 is a struct, so this rounds the local copy that is returned and leaves the
        /// component's vector untouched; 0.123456 becomes 0.1235 at four decimals.
        /// </summary>
        private Vector3 RoundValues(Vector3 vec, int numDecimals)
        {
            vec.x = (float)System.Math.Round(vec.x, numDecimals);
            vec.y = (float)System.Math.Round(vec.y, numDecimals);
            vec.z = (float)System.Math.Round(vec.z, numDecimals);
            return vec;
        }

    }
}
