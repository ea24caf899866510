/*
 * Drives the RPM needle from RPM telemetry when the needle has a pivot.
 */
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
    public class HCOM_PI_RpmHandler : GenericPanelHandlerPI
    {
        private HDES_GP_RPM _descriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = (HDES_GP_RPM) descriptor;
            base.InitializeComponent(screen, descriptor);
            if (_descriptor.RPMNeedle.Pivot != null)
            {
                RegisterNeedle(_descriptor.RPMNeedle, () => NeedleValueFor(TelemetryId.RPM));
            }
        }
    }
}
