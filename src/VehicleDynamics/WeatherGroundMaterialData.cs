/*
 * Grip range and drag for one weather on one ground material; grip is read by interpolating
 * between the two ends of the range.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// Datos que necesito tener por cada weather en particular de cada ground material.
    /// </summary>
    [Serializable]
    public class WeatherGroundMaterialData
    {
        public enum Weather
        {
            Dry,
            Wet,
            Snowy,
            Icy,
            Snow15,
            Snow30,
            Snow40,
            Chains,
            Aquaplaning,
        }

        public Weather weather;
        [Vector2Range(0, 1, true)]
        public Vector2 grip = Vector2.one;
        [Range(0, 10)]
        public float drag;
        
        public float GetGrip()
        {
            // Uses the midpoint intensity, so grip (0.6, 1.0) gives 0.8.
            return GetGrip(0.5f);
        }

        public float GetGrip(float intensity)
        {
            // Mathf.Lerp clamps intensity to 0..1, so grip (0.4, 0.8) gives 0.5 at intensity 0.25
            // and 0.8 at intensity 2.
            return Mathf.Lerp(grip.x, grip.y, intensity);
        }
        
        public float GetDrag()
        {
            return drag;
        }
        
    }
}
