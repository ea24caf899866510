/*
 * Averages per-wheel roughness over all wheels. A wheel on a ground material with custom data
 * contributes that material's roughness, scaled by normalized speed and normalized load; any other
 * wheel contributes zero. The average is scaled by intensityModifier and passed through the bias
 * curve. SetVehiclePhysics must supply the vehicle first.
 */
using UnityEngine;
using NorvoVia;
using VehiclePhysics;

namespace VehicleDynamics.Sensor
{
    [System.Serializable]
    public class GroundVibration : ISensor
    {
        VehicleBase vehicle;

        [Range(0, 2f)]
        public float intensityModifier = 1;
        [Range(0, 20f)]
        public float normalizationMaxSpeed = 15f;
        [Range(0f, 1f)]
        public float intesityNonLinearBias = 0.5f;

        [HideInInspector]
        public float vibrationNormalized;

        public void Sample()
        {
            ComputeVibrationNormalized();
        }

        void ComputeVibrationNormalized()
        {
            float totalRoughness = 0;

            for (int i = 0; i < vehicle.wheelCount; ++i)
            {
                float roughness = 0;

                var ws = vehicle.wheelState[i];

                if (ws.groundMaterial != null && ws.groundMaterial.customData != null)
                {
                    // The cast requires customData to be an ExtendedGroundMaterial.
                    roughness = ((ExtendedGroundMaterial)ws.groundMaterial.customData).rough;

                    float speed = ws.wheelVelocity.magnitude + Mathf.Abs(ws.tireSlip.y);
                    // Speed is the wheel velocity magnitude plus the absolute slip on y. It maps
                    // to 0..1 and is clamped; for example, 7.5 with a max of 15 gives 0.5.
                    float speedNorm = Mathf.InverseLerp(0, normalizationMaxSpeed, speed);

                    roughness *= speedNorm * ws.normalizedLoad;
                }

                totalRoughness += roughness;
            }

            // The divisor counts every wheel, so wheels without custom data pull the average down.
            float averageRoughness = totalRoughness / vehicle.wheelCount;

            averageRoughness *= intensityModifier;

            vibrationNormalized = NorvoVia.BiasedRatio.BiasedLerpRaw(averageRoughness, intesityNonLinearBias);
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            vehicle = v;
        }
    }
}
