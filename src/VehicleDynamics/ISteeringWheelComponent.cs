namespace VehicleDynamics
{
    /// <summary>
    /// Steering driven by a wheel axis: the dead zone, bias and scaling are given once at Init, then
    /// each physics step sets the raw axis value.
    /// </summary>
    public interface ISteeringWheelComponent
    {
        void Init(float deadZone, float bias, bool scale);
        void SetInput(float input);
    }
}
