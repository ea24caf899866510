/*
 * Preselects a gear by an int delta or neutral, reports the gear and whether one is set, and can
 * reset, block or enable preselection.
 */
namespace VehicleDynamics
{
    public interface IGearPreselector
    {
        int PreselectedGear { get; }
        bool HasPreselectedGear { get; }
        void PreselectNeutral();
        void ResetPreseletedGear();
        void PreselectGear(int delta);

        void SetBlocked(bool isBlocked);

        void SetPreselectedGearEnabled(bool isEnabled);
    }
}
