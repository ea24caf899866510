/*
 * Drives the RPM needle from the bus RPM value when the needle has a pivot.
 */
namespace TellaDor.HUD
{
    public class HCOM_RpmHandler : GenericPanelHandler
    {
        private HDES_GP_RPM _descriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_RPM) descriptor;
            base.InitializeComponent(screen, descriptor);
            if (_descriptor.RPMNeedle.Pivot != null)
            {
                RegisterNeedle(_descriptor.RPMNeedle, () => NeedleValueFor(DataBusKey.RPM));
            }
        }
    }
}
