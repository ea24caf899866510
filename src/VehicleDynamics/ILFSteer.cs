/*
 * Extends steering with a wheel angle, a delta angle and a mode for standard, 180 or 360 degree
 * wheel operation.
 */
namespace VehicleDynamics
{
    public enum LateralForkliftWheelMode
    {
        Mode_Standard,
        Mode_180,
        Mode_360
    }
    public interface ILFSteer : ISteer
    {
        float WheelAngle { get; set; }
        LateralForkliftWheelMode WheelMode { get; set; }
        float DeltaAngle { get; set; }
    }
}
