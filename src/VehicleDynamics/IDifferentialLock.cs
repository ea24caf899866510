/*
 * Keeps input separate from engagement for the front, rear and longitudinal locks, each with an
 * Input flag and an Engaged flag; the Set...Active methods take a bool, and the front input is
 * named ForwardLockInput.
 */
namespace VehicleDynamics
{
    public interface IDifferentialLock : IComponent
    {
        bool FrontLockEngaged { get; }
        bool RearLockEngaged { get; }
        bool LongLockEngaged { get; }
        bool ForwardLockInput { get; }
        bool RearLockInput { get; }
        bool LongLockInput { get; }
        void SetLongLockActive(bool active);
        void SetRearLockActive(bool active);
        void SetFronLockActive(bool active);
    }
}
