/*
 * Drives a pedal bar from the main vehicle's clutch pedal input, reusing the shared
 * HCOM_PedalHandler setup.
 */
using static TellaDor.Services.DriverTargetService;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_ClutchHandler : HCOM_PedalHandler
    {
        private HDES_ClutchDescriptor _descriptor;

        public HCOM_ClutchHandler(HDES_ClutchDescriptor clutchDescriptor)
        {
            _descriptor = clutchDescriptor;
        }

        /// <summary>
        /// Sets the descriptor first because the base call builds the PedalHandler from it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptor = GetComponent<HDES_ClutchDescriptor>();
            _pedalDescriptor = _descriptor;

            base.InitializeComponent(screen, descriptor);
        }

        private void Update()
        {
            _pedalHandler.FillUpdate(mainVehicleInput.ClutchPedal());
        }
    }
}
