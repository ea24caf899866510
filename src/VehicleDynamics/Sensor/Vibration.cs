/*
 * Groups the engine, ground and ABS vibration sensors, handing each the vehicle and sampling them
 * in that order. SetVehiclePhysics must run before Sample, because each sensor reads the vehicle
 * it was given.
 */
namespace VehicleDynamics.Sensor
{
    [System.Serializable]
    public class Vibration : ISensor, IVehiclePhysicsReliant
    {
        public EngineVibration engineVibration;
        public GroundVibration groundVibration;
        public AbsVibration absVibration;

        public void Sample()
        {
            engineVibration.Sample();
            groundVibration.Sample();
            absVibration.Sample();
        }

        public void SetVehiclePhysics(VehiclePhysics.VehicleBase v)
        {
            engineVibration.SetVehiclePhysics(v);
            groundVibration.SetVehiclePhysics(v);
            absVibration.SetVehiclePhysics(v);
        }
    }
}
