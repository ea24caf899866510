/*
 * A transfer box that also writes the NEUTRAL output shaft value at initialization, before any
 * engagement.
 */
namespace VehicleDynamics.ComponentBasedModel
{
    public class TransferBoxNeutralComponent : TransferBoxComponent
    {
        public override void InitWithDependencies()
        {
            base.InitWithDependencies();
            int value = Utils.Float2ODBII(1, 10000);
            _vehicleBase.data.Set(ControlsChannel, OutputShaftSpeedRatioId, value);
        }
    }
}
