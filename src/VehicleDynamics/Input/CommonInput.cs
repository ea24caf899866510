/*
 * Basic vehicle input with one extra field for a breakdown input module.
 */
namespace VehicleDynamics.Input
{
    public class CommonInput : VehicleDynamicsProBasicInput
    {
        #region Inputs

        public BreakdownInput breakdownInput;

        #endregion
    }
}
