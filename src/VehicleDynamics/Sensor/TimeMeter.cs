/*
 * Counts engine running time with unscaled delta time, so the game's time scale does not affect
 * it. It keeps minutes and an HH:MM string in step with the seconds. SetVehicle must run before
 * Sample, as it fetches the engine and resets the count to zero.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;

namespace VehicleDynamics.Sensor
{
    [System.Serializable]
    public class TimeMeter : ISensor, IVehicleReliant
    {
        VehiclePhysics.VehicleBase vehicle;

        [HideInInspector]
        public float time;
        [HideInInspector]
        public float timeInMinutes;
        [HideInInspector]
        public string timeHhMm = String.Empty;

        IEngine engine;

        public void SetVehicle(Vehicle vehicle)
        {
            engine = vehicle.GetInteriorComponent<IEngine>();
            SetTime(0);
        }

        public void Sample()
        {
            if (engine.IsWorking())
            {
                SetTime(time + Time.unscaledDeltaTime);
            }
        }

        void SetTime(float newTime)
        {
            // All three fields change together. For example, 5400 seconds gives 90 minutes and
            // "01:30", and hours wrap past 24.
            time = newTime;

            timeInMinutes = time / 60f;

            TimeSpan span = TimeSpan.FromSeconds(time);
            timeHhMm = string.Format("{0:D2}:{1:D2}", span.Hours, span.Minutes);
        }
    }
}
