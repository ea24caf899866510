/*
 * Converts a local wheel position to VehiclePhysics' wheel position by numeric cast.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public static class WheelPositionExtension
    {
        public static VehicleBase.WheelPos Translate2VehicleBaseWheelPos(this WheelPosition me)
        {
            return (VehicleBase.WheelPos) me;
        }
    }
}
