/*
 * Read-only sensor queries for lifter displacement, wheel angles and an integer wheel mode.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    public interface ILiftAGXSensorController
    {
        float LifterTotalDisplacement();
        float WheelTotalEuler();
        float MotionWheelCurrentAngle();
        int FLWheelMode();
    }
}
