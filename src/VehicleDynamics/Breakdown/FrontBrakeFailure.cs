/*
 * Applies the motorcycle brake fault to the front brake by reading and writing the motorcycle's
 * brakes.maxBrakeTorque. The base captures that value at Setup and scales it on Break.
 */
using System;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class FrontBrakeFailure : MotorcycleBrakeFailure
    {
        public override Id Id => Id.FrontBrakeFailure;
        public override string Locution => "Locution_1985";
        
        protected override float GetBrakeValue()
        {
            return motorcycle.brakes.maxBrakeTorque;
        }

        protected override void SetBrakeTorque(float newValue)
        {
            motorcycle.brakes.maxBrakeTorque = newValue;
        }
    }
}
