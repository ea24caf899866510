/*
 * Reads and sets four float air levers, an on/off switch and the fan speed, on top of IComponent.
 */
namespace VehicleDynamics
{
    public interface IAirConditioning : IComponent
    {
        FanSpeedState FanSpeedState { get; }
        float AirLever1 { get; }
        float AirLever2 { get; }
        float AirLever3 { get; }
        float AirLever4 { get; }
        bool AirSwitch { get; }
        int FanSpeed { get; }
        void SetAirLever1(float state);
        void SetAirLever2(float state);
        void SetAirLever3(float state);
        void SetAirLever4(float state);
        void SetAirSwitch(bool state);
        void SetFanSpeed(FanSpeedState fanSpeedInput);
    }
    /// <summary>
    /// The values are not consecutive: zero is 0, one is 1, two is 10 and three is 11, so casting
    /// to int does not give the step number.
    /// </summary>
    public enum FanSpeedState
    {
        zero,
        one = 1,
        two = 10,
        three = 11
    };
}
