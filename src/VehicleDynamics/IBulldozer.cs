/*
 * Sets and reads idle-control and decelerator inputs as floats, and has a read-write
 * contra-rotating flag.
 */
namespace VehicleDynamics
{
    public interface IBulldozer
    {
        void SetIdleControlInput(float input);
        void SetDeceleratorInput(float input);
        float IdleControlInput { get; }
        float DeceleratorControlInput { get; }
        bool IsContraRotating { get; set; }
    }
}
