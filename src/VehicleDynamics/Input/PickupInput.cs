/*
 * Basic vehicle input with one extra field for a 4x4 pickup module.
 */
namespace VehicleDynamics.Input
{
    public class PickupInput : VehicleDynamicsProBasicInput
    {
        #region Inputs

        public Pickup4x4Input pickup4x4Input;

        #endregion
    }
}
