/*
 * Throttle contract with a ratio input, normalized value and integer readout, blocking keyed by
 * caller object, and a forced unblock.
 */
namespace VehicleDynamics {
    public interface IVehicleThrotle
    {
        void SetThrotleInput(float ratio);
        
        float NormalizedThrotle { get; set; }
        bool IsBlocked { get; }
        void Block(object obj);
        void Unblock(object obj);
        void ForceUnblock();

        int GetThrotle();
    }
}
