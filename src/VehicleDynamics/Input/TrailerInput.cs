/*
 * Basic input for trailers, with brake, aids, cargo and door modules but no steering or throttle.
 */
namespace VehicleDynamics.Input
{
    public class TrailerInput : VehicleDynamicsProBasicInput
    {
        #region Inputs

        public TrailerBrakesInput brakes;
        public AidsInput aidsInput;
        public CargoInput cargoInput;
        public DoorsInput doorsInput;

        #endregion
    }
}
