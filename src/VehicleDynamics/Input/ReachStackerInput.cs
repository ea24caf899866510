/*
 * Basic vehicle input with one extra field for a spreader input module.
 */
namespace VehicleDynamics.Input
{
    public class ReachStackerInput : VehicleDynamicsProBasicInput
    {
        #region Inputs

        public SpreaderInput spreaderInput;

        #endregion
    }
}
