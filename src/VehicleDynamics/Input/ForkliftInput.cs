/*
 * Basic vehicle input with one extra field for a fork input module.
 */
namespace VehicleDynamics.Input
{
    public class ForkliftInput : VehicleDynamicsProBasicInput
    {
        #region Inputs

        public ForkInput forkInput;

        #endregion
    }
}
