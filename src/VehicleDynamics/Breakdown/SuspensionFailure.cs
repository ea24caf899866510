/*
 * Collapses one wheel's suspension. Break disables dynamic suspension updates and anti-roll bars
 * on the vehicle, cuts the wheel's damper to a fraction and sets its spring rate to zero. Setup
 * caches the wheel, its normal damper and spring rates, and those auxiliary components. Repair
 * writes the saved rates back and re-enables the auxiliary components.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using UnityEngine;
    using VehiclePhysics;

    [Serializable]
    public class SuspensionFailure : WheelBreakdown 
    {
        /// <summary>
        /// Fraction of the damper kept when broken; the default 0.1 turns a damper rate of 3000
        /// into 300.
        /// </summary>
        [SerializeField] [Range(0, 1f)] private float brokenPercentage = 0.1f;

        private VPWheelCollider wheel;
        private float normalDamper;
        private float normalSpringRate;
        private VPDynamicSuspension[] dynamicSuspension;
        private VPAntiRollBar[] antiRollBar;

        public override Id Id => Id.SuspensionFailure;

        public override string Locution => "Locution_0047";

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);

            wheel = GetWheel();
            normalDamper = wheel.damperRate;
            normalSpringRate = wheel.springRate;

            dynamicSuspension = ComponentUtils.GetComponents<VPDynamicSuspension>(vehicleBase, false);
            antiRollBar = ComponentUtils.GetComponents<VPAntiRollBar>(vehicleBase, false);
        }

        public override void Repair()
        {
            SetDamper(normalDamper);
            SetSpringRate(normalSpringRate);
            SetAuxiliarSuspensionComponents(true);

            base.Repair();
        }

        public override void Break()
        {
            SetAuxiliarSuspensionComponents(false);
            SetDamper(normalDamper * brokenPercentage);
            // Spring rate is zeroed outright, while the damper keeps brokenPercentage of its
            // normal rate.
            SetSpringRate(0);

            base.Break();
        }

        private void SetDamper(float newDamper)
        {
            wheel.damperRate = newDamper;
        }

        private void SetSpringRate(float newSpringRate)
        {
            wheel.springRate = newSpringRate;
        }

        /// <summary>
        /// True sets disableSuspensionUpdates to false and enables the bars; false does the
        /// opposite. It applies to every component collected in Setup.
        /// </summary>
        private void SetAuxiliarSuspensionComponents(bool e)
        {
            foreach (var suspension in dynamicSuspension)
            {
                suspension.disableSuspensionUpdates = !e;
            }

            foreach (var bar in antiRollBar)
            {
                bar.enabled = e;
            }
        }
    }
}
