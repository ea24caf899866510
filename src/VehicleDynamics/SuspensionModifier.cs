using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// Stiffens the suspension with the cargo: spring and damper rates go from their unloaded values
    /// to those values times the full-load factors as the load reaches the payload. Setup must run
    /// after the cargo exists; it follows the cargo's OnLoadChanged from then on.
    /// </summary>
    [Serializable]
    public class SuspensionModifier
    {
        [SerializeField] private float fullLoadSpringFactor = 1.5f;
        [SerializeField] private float fullLoadDamperFactor = 1.5f;

        private VehicleBase vehicle;
        private ICargo cargo;
        private VPWheelCollider[] wheels;
        private float[] baseSpringRates;
        private float[] baseDamperRates;

        public void Setup(VehicleBase vehicleBase, ICargo vehicleCargo)
        {
            if (cargo != null)
            {
                cargo.OnLoadChanged -= Apply;
            }
            // The unloaded rates are read once per vehicle, so a second Setup (a new trailer) keeps them.
            if (vehicle != vehicleBase || wheels == null)
            {
                vehicle = vehicleBase;
                wheels = vehicleBase != null ? vehicleBase.GetComponentsInChildren<VPWheelCollider>(true) : new VPWheelCollider[0];
                baseSpringRates = new float[wheels.Length];
                baseDamperRates = new float[wheels.Length];
                for (int i = 0; i < wheels.Length; i++)
                {
                    baseSpringRates[i] = wheels[i].springRate;
                    baseDamperRates[i] = wheels[i].damperRate;
                }
            }
            cargo = vehicleCargo;
            if (cargo != null)
            {
                cargo.OnLoadChanged += Apply;
            }
            Apply();
        }

        /// <summary>
        /// Load ratio 0 (empty or no cargo) to 1 (payload reached).
        /// </summary>
        public float LoadRatio => cargo == null || cargo.Payload <= 0 ? 0 : Mathf.Clamp01(cargo.LoadWeight / cargo.Payload);

        private void Apply()
        {
            if (wheels == null) return;
            float ratio = LoadRatio;
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].springRate = baseSpringRates[i] * Mathf.Lerp(1, fullLoadSpringFactor, ratio);
                wheels[i].damperRate = baseDamperRates[i] * Mathf.Lerp(1, fullLoadDamperFactor, ratio);
            }
        }
    }
}
