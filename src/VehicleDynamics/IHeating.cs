/*
 * Holds mirror, windshield and auxiliary heating on/off states, each with a setter, on top of
 * IComponent.
 */
namespace VehicleDynamics
{
    public interface IHeating : IComponent
    {
        bool MirrorHeating { get; }
        bool WindshieldHeating { get; }
        bool AuxHeating { get; }

        void SetMirrorHeating(bool state);
        void SetWindshieldHeating(bool state);
        void SetAuxHeating(bool state);
    }
}
