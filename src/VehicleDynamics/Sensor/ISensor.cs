/*
 * Single-method contract that takes one sample from a sensor.
 */
namespace VehicleDynamics.Sensor
{
    public interface ISensor
    {
        void Sample();
    }
}
