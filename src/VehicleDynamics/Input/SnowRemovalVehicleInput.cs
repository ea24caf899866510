/*
 * Basic vehicle input with one extra field for a snow plow module.
 */
namespace VehicleDynamics.Input
{
    public class SnowRemovalVehicleInput : VehicleDynamicsProBasicInput
    {
        #region Inputs

        public SnowPlowInput snowPlowInput;

        #endregion
    }
}
