/*
 * Drives a pedal bar from the main vehicle's throttle input, reusing the shared pedal setup of
 * HCOM_PedalHandler.
 */
using static TellaDor.Services.DriverTargetService;

namespace TellaDor.HUD
{
    public class HCOM_AcceleratorHandler : HCOM_PedalHandler
    {
        private HDES_AcceleratorDescriptor _acceleratorDescriptor;

        public HCOM_AcceleratorHandler(HDES_AcceleratorDescriptor acceleratorDescriptor)
        {
            _acceleratorDescriptor = acceleratorDescriptor;
        }

        /// <summary>
        /// The descriptor must be assigned before the base call, because the base builds the
        /// PedalHandler from it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _acceleratorDescriptor = GetComponent<HDES_AcceleratorDescriptor>();
            _pedalDescriptor = _acceleratorDescriptor;

            base.InitializeComponent(screen, descriptor);
        }

        private void Update()
        {
            _pedalHandler.FillUpdate(mainVehicleInput.Throttle());
        }
    }
}
